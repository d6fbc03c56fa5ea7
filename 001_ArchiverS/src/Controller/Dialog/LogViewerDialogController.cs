/*
 * Shows the stored log in a dialog and marks the entries that were unread as read when it closes.
 * On load it fetches the unread entries, switches to an error-only view when any of them is an
 * error, and keeps that list in Readeds. It then fills Logs through GetLog and restores the guide
 * expander state from settings. Toggling the error filter queries again, and saving writes the
 * current Logs as XML to a chosen .log file. Closing sets the closed flag and requeries commands,
 * so CloseCommandCanExecute turns false, then records Readeds as read and stores the expander
 * state in the shared settings object.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ArchiverS.Util;
using ArchiverS.Model;
using ArchiverS.ViewModel.Dialog;
using RalneNex.View.Trigger.Dialog;

namespace ArchiverS.Controller.Dialog
{
    internal class LogViewerDialogController : RalneNex.Controller.AbstractController<LogViewerDialogViewModel>
    {
        public async Task LoadedCommand(object a)
        {
            // A null result leaves IsErrorLog unchanged, and Readeds is then set to null.
            List<LogOutputModel> dbLogs = await LogUtil.GetInstance().GetLogWithoutReadedLog();

            if (dbLogs != null)
            {
                // 未読にエラーが含まれている場合はエラーのみ表示
                if (dbLogs.Where(u => u.Level == LogOutputConvModel.MessageLevel.Error).ToList().Count > 0)
                {
                    this.ViewModel.IsErrorLog = true;
                }
            }

            // 未読ログを格納
            this.ViewModel.Readeds = dbLogs;

            // The flag chosen above decides whether the first display shows every entry or only
            // errors.
            List<LogOutputModel> targetLogs = await GetLog(this.ViewModel.IsErrorLog);

            if (targetLogs != null)
            {
                this.ViewModel.Logs = new ObservableCollection<LogOutputModel>(targetLogs);
            }

            RalneNex.Util.SettingUtil<SettingModel> settingUtil = RalneNex.Util.SettingUtil<SettingModel>.GetInstance();

            // With no stored value the guide starts expanded.
            if (settingUtil.Setting.IsLogGuideOpen.HasValue == true)
            {
                this.ViewModel.IsExpsnderOpen = settingUtil.Setting.IsLogGuideOpen.Value;
            }
            else
            {
                this.ViewModel.IsExpsnderOpen = true;
            }
        }

        public async Task ChangeIsErrorLogCommand(object a)
        {
            List<LogOutputModel> targetLogs = await GetLog(this.ViewModel.IsErrorLog);

            if (targetLogs != null)
            {
                this.ViewModel.Logs = new ObservableCollection<LogOutputModel>(targetLogs);
            }
        }

        public async Task SaveLogCommand(object a)
        {
            string targetFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyComputer);

            string dialogTitle = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.LogViewerDialogControllerDialogTitle);
            string fileType = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.LogViewerDialogControllerDialogFileType);

            // Each save starts at the MyComputer special folder rather than at the last chosen
            // location.
            FileSaveDialog dialog = new FileSaveDialog(dialogTitle, fileType, new string[] { ".log" }, targetFolder);

            if (await this.RaiseShowDaialogEvent(dialog) == true)
            {
                // The currently displayed list is written, so an active error-only filter also
                // limits what is saved.
                RalneNex.Util.XmlOutUtil.WriteXml(dialog.GetSelectItems<string>()[0], this.ViewModel.Logs);
            }
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        /// <param name="a"></param>
        public async Task CloseCommand(object a)
        {
            // The flag is set and commands are requeried before the awaited database write, so the
            // close command is already disabled while that write is pending.
            this.ViewModel.IsDialogClosed = true;
            // コマンドの再実行可能確認を促す
            this.ViewModel.CommandExecuteCheck();

            // リーダー化
            await LogUtil.AddReadedDb(this.ViewModel.Readeds);

            // ガイド状態
            RalneNex.Util.SettingUtil<SettingModel> settingUtil = RalneNex.Util.SettingUtil<SettingModel>.GetInstance();

            // Only the in-memory settings object is updated here, because this method does not
            // call SaveSetting.
            settingUtil.Setting.IsLogGuideOpen = this.ViewModel.IsExpsnderOpen;
        }

        public bool CloseCommandCanExecute(object a)
        {
            return !this.ViewModel.IsDialogClosed;
        }


        /// <summary>
        /// ログ取得
        /// </summary>
        /// <param name="errorLogOnly">エラーのみ</param>
        /// <returns>結果</returns>
        private static async Task<List<LogOutputModel>> GetLog(bool errorLogOnly)
        {
            // Task.Run with an async lambda returns a task that completes only when the inner
            // await finishes, so logs is assigned before it is returned.
            List<LogOutputModel>? logs = null;

            await Task.Run(async () =>
            {
                List<LogOutputModel> dbLogs = await LogUtil.GetInstance().GetLogs();

                // Entries are sorted oldest first by WriteDate, and the error filter runs after
                // the sort, so that order is kept.
                logs = dbLogs.OrderBy(m => m.WriteDate).ToList();

                if (errorLogOnly == true)
                {
                    logs = logs.Where(l => l.Level == LogOutputConvModel.MessageLevel.Error).ToList();
                }
            });

            return logs;
        }

    }
}
