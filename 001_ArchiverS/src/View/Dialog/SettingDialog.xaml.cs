/*
 * Code-behind for the settings dialog, a MahApps CustomDialog that only loads its XAML.
 */
using ArchiverS.ViewModel.Dialog;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;

namespace ArchiverS.View.Dialog;

/// <summary>
/// SettingDialog.xaml の相互作用ロジック
/// </summary>
public partial class SettingDialog : CustomDialog
{
    public SettingDialog()
    {
        InitializeComponent();
    }
}
