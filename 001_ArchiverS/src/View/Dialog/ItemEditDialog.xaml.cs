/*
 * Code-behind for the item edit dialog, a MahApps CustomDialog that only loads its XAML.
 */
using System.Windows;
using ArchiverS.ViewModel.Dialog;
using MahApps.Metro.Controls.Dialogs;

namespace ArchiverS.View.Dialog;

/// <summary>
/// ItemEditDialog.xaml の相互作用ロジック
/// </summary>
public partial class ItemEditDialog : CustomDialog
{
    public ItemEditDialog()
    {
        InitializeComponent();
    }
}
