/*
 * Shows the log viewer dialog in a MetroWindow and gives that window to its view model as
 * ParentWindow. It checks every 100 ms until IsDialogClosed is set, then hides the dialog; the
 * result is always true.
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

namespace ArchiverS.View.Trigger.Dialog
{
    internal class MetroLogViewerDialog : IDialog
    {
        public List<T> GetSelectItems<T>()
        {
            throw new NotSupportedException();
        }

        public async Task<bool> ShowDialog(Window form)
        {
            var metro = (MetroWindow)form;
            var dialog = new LogViewerDialog();
            var vm = (LogViewerDialogViewModel)dialog.DataContext;
            // ParentWindow lets ShowDialogActionToCustomDialog open further dialogs from the log
            // viewer on the same window.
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
}
