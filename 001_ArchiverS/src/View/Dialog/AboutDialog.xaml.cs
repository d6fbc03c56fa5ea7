/*
 * Code-behind for the About dialog, a MahApps CustomDialog that only loads its XAML.
 */
using System.Windows;
using ArchiverS.ViewModel.Dialog;
using MahApps.Metro.Controls.Dialogs;

namespace ArchiverS.View.Dialog;

/// <summary>
/// AboutDialog.xaml の相互作用ロジック
/// </summary>
public partial class AboutDialog : CustomDialog
{
    public AboutDialog()
    {
        InitializeComponent();
    }
}
