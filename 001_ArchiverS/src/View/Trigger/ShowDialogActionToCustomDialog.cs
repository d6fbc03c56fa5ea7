/*
 * Behavior action on a CustomDialog that opens a requested dialog on the parent MetroWindow. That
 * window is taken from the item edit or log viewer view model.
 */
using RalneNex.Model.EventArg;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;

namespace ArchiverS.View.Trigger
{
    internal class ShowDialogActionToCustomDialog : TriggerAction<CustomDialog>
    {
        protected override async void Invoke(object parameter)
        {
            // parameter must be ShowDialogEventArgs and the DataContext an AbstractViewModel, or a
            // cast throws.
            var ea = (ShowDialogEventArgs)parameter;
            var viewModel = (RalneNex.ViewModel.AbstractViewModel)this.AssociatedObject.DataContext;
            // Requests are ignored for any other view model type.
            if (viewModel is ArchiverS.ViewModel.Dialog.ItemEditDialogViewModel itemEditVM)
            {
                await ea.ShowDialog(itemEditVM.ParentWindow);
            } else
                if (viewModel is ArchiverS.ViewModel.Dialog.LogViewerDialogViewModel logViewerVM)
            {
                await ea.ShowDialog(logViewerVM.ParentWindow);
            }
        }
    }
}
