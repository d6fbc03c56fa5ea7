/*
 * Shows the About dialog inside a MetroWindow and waits until its view model reports it closed,
 * then hides it. Asking this dialog for selected items is not supported.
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

namespace ArchiverS.View.Trigger.Dialog
{
    internal class MetroAboutDialog : IDialog
    {
        public List<T> GetSelectItems<T>()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// form must be a MetroWindow and the DataContext an AboutDialogViewModel, or a cast
        /// throws; the result is always true.
        /// </summary>
        public async Task<bool> ShowDialog(Window form)
        {
            var metro = (MetroWindow)form;
            var dialog = new AboutDialog();
            var vm = (AboutDialogViewModel)dialog.DataContext;
            await metro.ShowMetroDialogAsync(dialog);
            // The close flag is checked every 100 ms, so a close request takes effect within about
            // that time. Hiding the dialog makes IsVisible false, which ends the loop.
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
