/*
 * Code-behind for the log viewer dialog, a MahApps CustomDialog whose constructor only loads its
 * XAML layout.
 */
using ArchiverS.ViewModel.Dialog;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace ArchiverS.View.Dialog;

/// <summary>
/// LogViewerDialog.xaml の相互作用ロジック
/// </summary>
public partial class LogViewerDialog : CustomDialog
{
    public LogViewerDialog()
    {
        InitializeComponent();
    }
}
