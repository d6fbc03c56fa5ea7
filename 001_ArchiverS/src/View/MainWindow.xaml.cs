using System.Windows;
using MahApps.Metro.Controls;
using ArchiverS.ViewModel;

namespace ArchiverS.View;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : MetroWindow
{
    /// <summary>
    /// Builds the main window from its XAML; nothing else is set here.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
    }
}
