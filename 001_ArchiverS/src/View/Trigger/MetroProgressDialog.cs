/*
 * Shows a MahApps progress dialog, hands the caller callbacks that drive it, and waits until it
 * closes. The constructor stores a title, whether the cancel button starts visible, and a SetState
 * callback. ShowDialog opens the dialog and invokes SetState once with setters bound to the
 * controller. It then checks every 100 ms a flag that the controller's Closed event sets.
 */
using RalneNex.View.Trigger.Dialog;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace ArchiverS.View.Trigger
{
    public class MetroProgressDialog : IDialog
    {
        public delegate void SetValue(double Value);
        public delegate void SetMessage(string Value);
        public delegate Task SetClose();
        /// <summary>
        /// The parameters map, in order, to the open dialog's minimum, maximum, current value,
        /// message, close action, cancel query and cancel-button visibility.
        /// </summary>
        public delegate void SetState(SetValue MinValue, SetValue MaxValue, SetValue CurrentValue, SetMessage MessageValue, SetClose Close, GetCancelStatus GetCancel, SetVisibleCancelButton VisibleCancelButton);
        public delegate bool GetCancelStatus();
        public delegate void SetVisibleCancelButton(bool IsVisible);
        private readonly string _title;
        private readonly bool _cancel;
        private readonly SetState _updateStatus;
        private ProgressDialogController? _controller;
        public List<T> GetSelectItems<T>()
        {
            throw new NotSupportedException();
        }

        public MetroProgressDialog(string Title, bool ShowCancel, SetState UpdateState)
        {
            this._title = Title;
            this._updateStatus = UpdateState;
            this._cancel = ShowCancel;
            this._controller = null;
        }
        public async Task<bool> ShowDialog(Window form)
        {
            var metro = (MahApps.Metro.Controls.MetroWindow)form;
            MetroDialogSettings setting = new()
            {
                AnimateShow = false,
                AnimateHide = true,
            };
            this._controller = await metro.ShowProgressAsync(this._title, string.Empty, this._cancel, setting);

            // The dialog starts with a 0 to 100 range in indeterminate mode. The callback can
            // change the range through NewMinValue and NewMaxValue.
            this._controller.Maximum = 100.0;
            this._controller.Minimum = 0.0;
            this._controller.SetIndeterminate();
            bool isEnded = false;
            void NewMinValue(double v) => this._controller.Minimum = v;
            void NewMaxValue(double v) => this._controller.Maximum = v;
            bool CheckCancel() => this._controller.IsCanceled;
            void DoDialogClose(object? sender, EventArgs e) => isEnded = true;

            // The Closed handler is attached before the callback runs, so a callback that closes
            // the dialog without awaiting anything first still ends the loop.
            this._controller.Closed += DoDialogClose;
            // Invoke runs synchronously, so the wait loop starts only after the callback returns.
            // The loop then ends only when Closed fires, for instance after the close delegate has
            // run.
            this._updateStatus.Invoke(NewMinValue, NewMaxValue, this._controller.SetProgress, this._controller.SetMessage, this._controller.CloseAsync, CheckCancel, this._controller.SetCancelable);

            while (!isEnded)
            {
                await Task.Delay(100);
            }

            return true;
        }
    }
}
