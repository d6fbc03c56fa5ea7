// Stand-in for the MahApps.Metro package, which is not served here: only the members that ArchiverS
// uses, over plain WPF windows and message boxes. See README.md (Stand-ins).
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls.Dialogs")]

namespace MahApps.Metro.Controls;

/// <summary>
/// The themed window: here a plain window.
/// </summary>
public class MetroWindow : Window
{
}
