/*
 * Shows the item edit dialog inside a MetroWindow, using the data and selection passed in through
 * ItemEditDialogParamModel. It then checks every 100 ms until the view model sets IsDialogClosed,
 * and hides the dialog.
 */
using RalneNex.View.Trigger.Dialog;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using ArchiverS.ViewModel.Dialog;
using ArchiverS.View.Dialog;
using ArchiverS.Model;

namespace ArchiverS.View.Trigger.Dialog;

internal class MetroItemEditDialog : IDialog
{
    /// <summary>
    /// Supplies MainData and Selected to the view model on each ShowDialog call.
    /// </summary>
    private readonly ItemEditDialogParamModel _paramModel;
    public MetroItemEditDialog(ItemEditDialogParamModel param)
    {
        _paramModel = param;
    }
    public List<T> GetSelectItems<T>()
    {
        throw new NotSupportedException();
    }

    public async Task<bool> ShowDialog(Window form)
    {
        var metro = (MetroWindow)form;
        var dialog = new ItemEditDialog();
        var vm = (ItemEditDialogViewModel)dialog.DataContext;
        // The view model is filled before the dialog is shown. ShowDialogActionToCustomDialog
        // later uses ParentWindow as the host for dialogs opened from this one.
        vm.MainData = _paramModel.MainData;
        vm.Selected = _paramModel.Selected;
        vm.ParentWindow = metro;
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
