/*
 * Shows the settings dialog in a MetroWindow and checks every 100 ms until its view model sets
 * IsDialogClosed. It then hides the dialog and returns true.
 */
using ArchiverS.View.Dialog;
using ArchiverS.ViewModel.Dialog;
using RalneNex.View.Trigger.Dialog;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace ArchiverS.View.Trigger.Dialog;

internal class MetroSettingDialog : IDialog
{
    /// <summary>
    /// Throws NotSupportedException, so callers must not ask this dialog for selections.
    /// </summary>
    public List<T> GetSelectItems<T>()
    {
        throw new NotSupportedException();
    }

    public async Task<bool> ShowDialog(Window form)
    {
        var metro = (MetroWindow)form;
        var dialog = new SettingDialog();
        // The DataContext must be a SettingDialogViewModel, or the cast throws.
        var vm = (SettingDialogViewModel)dialog.DataContext;
        await metro.ShowMetroDialogAsync(dialog);
        while (dialog.IsVisible)
        {
            if (vm.IsDialogClosed)
            {
                await metro.HideMetroDialogAsync(dialog);
            }
            else
            {
                await Task.Delay(100);
            }
        }
        return true;
    }
}
