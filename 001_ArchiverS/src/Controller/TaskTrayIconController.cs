/*
 * Controls the tray icon's life. On load it sets the icon and prunes stored logs. After rendering,
 * if any MainData row has StartExtract, it shows the StartUpExtractV2 window with
 * IsRunningAutoExtractor set around that call. Opening the main window works the same way with
 * IsMainWindowOpend. The CanExecute methods read both flags to disable opening, exit and menu
 * close. Menu close sets IsAutoCompress to true before closing and app exit sets it to false, and
 * ClosingCommand then shows the EndCompress window only on the first path when a row has
 * EndCompress.
 */
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Diagnostics;

using ArchiverS.Util;
using ArchiverS.Model;
using ArchiverS.View;
using ArchiverS.ViewModel;
using ArchiverS.Model.DataBase;

namespace ArchiverS.Controller
{
    public class TaskTrayIconController : RalneNex.Controller.AbstractController<TaskTrayIconViewModel>
    {
        /// <summary>
        /// レンダリング終了イベント
        /// </summary>
        /// <param name="a"></param>
        public async Task LoadedCommand(object a)
        {
            this.ViewModel.TrayIconPath = @"/Icon/AppIcon.ico";

            // ログ整理
            await DataBaseAccessService.RemoveLogs();
        }

        /// <summary>
        /// レンダリング終了イベント
        /// </summary>
        /// <param name="a"></param>
        public void ContentRenderedCommand(object a)
        {
            SettingModel model = RalneNex.Util.SettingUtil<SettingModel>.GetInstance().Setting;

            if (model != null)
            {
                if (model.MainData != null)
                {
                    // Only rows flagged StartExtract trigger the startup extraction window.
                    List<Model.Main.DataModel> autoDecompressData = model.MainData.Where(m => m.StartExtract == true).ToList();

                    if (autoDecompressData.Count > 0)
                    {
                        // UI制御
                        this.ViewModel.IsRunningAutoExtractor = true;

                        // コマンドの再実行可能確認を促す
                        this.ViewModel.CommandExecuteCheck();

                        // The flag is set and commands are requeried before the window is
                        // requested, so the tray commands are refreshed first. The flag is cleared
                        // once RaiseShowWindowEvent returns.
                        this.RaiseShowWindowEvent(typeof(StartUpExtractV2));

                        this.ViewModel.IsRunningAutoExtractor = false;
                    }
                }
            }
        }

        /// <summary>
        /// ヘルプクリックイベント
        /// </summary>
        /// <param name="a"></param>
        public void HelpOpenCommand(object a)
        {

            Process.Start(new ProcessStartInfo
            {
                FileName = @"http://www.vendor.example/help/help-page.html",
                UseShellExecute = true,
            });
        }

        /// <summary>
        /// メイン画面表示処理
        /// </summary>
        /// <param name="a">アーギュメント</param>
        public void MainWindowOpenCommand(object a)
        {
            // UI制御
            this.ViewModel.IsMainWindowOpend = true;

            // コマンドの再実行可能確認を促す
            this.ViewModel.CommandExecuteCheck();

            // Follows the same pattern as auto extraction: set the flag, requery, show, then clear
            // the flag after the call returns.
            this.RaiseShowWindowEvent(typeof(MainWindow));

            this.ViewModel.IsMainWindowOpend = false;
        }

        public bool MainWindowOpenCommandCanExecute(object a)
        {
            // Opening is refused while the main window or auto extraction is running.
            if(this.ViewModel.IsMainWindowOpend == false && this.ViewModel.IsRunningAutoExtractor == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// メニュークローズイベント
        /// </summary>
        /// <param name="a"></param>
        public void MenuClosedCommand(object a)
        {
            // Routes the close through ClosingCommand with end-of-session compression enabled.
            this.ViewModel.IsAutoCompress = true;

            this.RaiseCloseWindowEvent();
        }

        public bool MenuClosedCommandCanExecute(object a)
        {
            SettingModel model = RalneNex.Util.SettingUtil<SettingModel>.GetInstance().Setting;

            if (model != null)
            {
                if (model.MainData != null)
                {
                    bool newExists = false;

                    foreach (Model.Main.DataModel item in model.MainData)
                    {
                        // The loop stops at the first row that MultiCompressUtil.JudgeCompress
                        // accepts, so one qualifying row is enough.
                        if (MultiCompressUtil.JudgeCompress(item) == true)
                        {
                            newExists = true;

                            break;
                        }
                    }

                    // Also requires that neither the main window nor auto extraction is running.
                    if (newExists == true && this.ViewModel.IsMainWindowOpend == false && this.ViewModel.IsRunningAutoExtractor == false)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// アプリ終了処理
        /// </summary>
        /// <param name="a">アーギュメント</param>
        public void AppExitCommand(object a)
        {
            // Exit closes without triggering end-of-session compression.
            this.ViewModel.IsAutoCompress = false;

            this.RaiseCloseWindowEvent();
        }

        public bool AppExitCommandCanExecute(object a)
        {
            if(this.ViewModel.IsMainWindowOpend == false && this.ViewModel.IsRunningAutoExtractor == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// クローズイベント
        /// </summary>
        /// <param name="a"></param>
        public void ClosingCommand(object a)
        {
            SettingModel model = RalneNex.Util.SettingUtil<SettingModel>.GetInstance().Setting;

            if(this.ViewModel.IsAutoCompress == true)
            {
                if (model != null)
                {
                    if (model.MainData != null)
                    {
                        // The EndCompress window is shown only when at least one row requests
                        // compression at the end.
                        List<Model.Main.DataModel> endOpen = model.MainData.Where(m => m.EndCompress == true).ToList();

                        if (endOpen.Count > 0)
                        {
                            this.RaiseShowWindowEvent(typeof(EndCompress));
                        }
                    }
                }
            }
        }
    }
}
