/*
 * Drives the main window: each public method is a command handler bound from the view, and all of
 * them share the view model's MainData, DataGridSelected, Logs and other properties. Long-running
 * work (restoring saved rows, copying an archive, single compress or extract) runs inside a
 * MetroProgressDialog callback. Each handler awaits RaiseShowDaialogEvent on that dialog, so flags
 * set inside the callback are read, and follow-up dialogs shown, only after it closes.
 * DataGridSelected is created in LoadedCommand and kept in step by
 * DataGridSelectionChangedCommand, and the commands and their CanExecute pairs read it. After each
 * operation the log area is reloaded from LogUtil, and OkCommand writes MainData and the guide
 * state back to settings before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using ArchiverS.Model;
using ArchiverS.Model.EventArg;
using ArchiverS.Model.Main;
using ArchiverS.View.Trigger;
using ArchiverS.View.Trigger.Dialog;
using RalneNex.Controller;
using RalneNex.View.Trigger.Dialog;
using Microsoft.Win32;

namespace ArchiverS.Controller
{
    /// <summary>
    /// Every handler takes the object parameter of its command binding; most ignore it, while
    /// DataGridSelectionChangedCommand, CompressNowCommand and ExtractNowCommand cast it to the
    /// type they need.
    /// </summary>
    class MainWindowController : AbstractController<ViewModel.MainWindowViewModel>
    {
        /// <summary>
        /// Query
        /// </summary>
        #region Query
        /// <summary>
        /// LoadedCommand
        /// </summary>
        /// <param name="a"></param>
        public void LoadedCommand(object a)
        {
            // Starts with an empty list, so that DataGridSelectionChangedCommand begins tracking
            // selection from here; until then it ignores changes and every CanExecute method
            // returns false, because each checks for null first.
            base.ViewModel.DataGridSelected = new List<DataModel>();
        }
        /// <summary>
        /// ContentRenderedCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task ContentRenderedCommand(object a)
        {
            // The callback runs while the progress dialog is shown. The bar is set to 0..100 but
            // never advanced, and the cancel button is hidden, so the dialog only blocks the
            // window until the callback calls Close.
            MetroProgressDialog dialog = new MetroProgressDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerLoading), true, async (MetroProgressDialog.SetValue MinValue, MetroProgressDialog.SetValue MaxValue, MetroProgressDialog.SetValue CurrentValue, MetroProgressDialog.SetMessage MessageValue, MetroProgressDialog.SetClose Close, MetroProgressDialog.GetCancelStatus GetCancel, MetroProgressDialog.SetVisibleCancelButton VisibleCancelButton) =>
            {
                MinValue(0);
                MaxValue(100);
                VisibleCancelButton(false);

                // This is the settings instance's own collection; the view receives a copy made
                // below, so grid edits leave the stored setting untouched until OkCommand assigns
                // MainData back.
                ObservableCollection<Model.Main.DataModel> originalModel = RalneNex.Util.SettingUtil<SettingModel>.GetInstance().Setting.MainData;

                object value = null;

                // データを復元する
                using (MemoryStream memStm = new MemoryStream())
                {
                    // 元データのコピーの作成
                    await Task.Run(() =>
                    {
                        // Serializing to memory and deserializing again yields new DataModel
                        // objects, a deep copy that shares no row instances with originalModel.
                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ObservableCollection<Model.Main.DataModel>));
                        serializer.Serialize(memStm, originalModel);
                    });

                    // Rewinds so that Deserialize reads from the start; left at the end, the
                    // stream would offer no XML and Deserialize would throw.
                    memStm.Position = 0;

                    await Task.Run(() =>
                    {
                        if (memStm != null)
                        {
                            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ObservableCollection<Model.Main.DataModel>));
                            value = serializer.Deserialize(memStm);
                        }
                    });

                    // Fills the log area with the entries not yet marked read; a null result
                    // leaves the current Logs as they were.
                    List<LogOutputModel> result = await Util.LogUtil.GetInstance().GetLogWithoutReadedLog();

                    if (result != null)
                    {
                        base.ViewModel.Logs = result;
                    }

                    // レジストリテスト
                    if (Util.RegistryCheck.CheckNgRegistry())
                    {
                        // Set only when the registry check reports a problem; otherwise
                        // CautionText keeps its existing value.
                        base.ViewModel.CautionText = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerRegistryError);
                    }

                    // 情報エリアの復元
                    RalneNex.Util.SettingUtil<SettingModel> settingUtil = RalneNex.Util.SettingUtil<SettingModel>.GetInstance();

                    // A null setting means no state was ever saved, and in that case the guide
                    // expander opens by default.
                    if (settingUtil.Setting.IsMainGuideOpen.HasValue)
                    {
                        base.ViewModel.IsExpsnderOpen = settingUtil.Setting.IsMainGuideOpen.Value;
                    }
                    else
                    {
                        base.ViewModel.IsExpsnderOpen = true;
                    }


                    // Only a successful deserialization replaces MainData; otherwise the view
                    // keeps whatever MainData it already had.
                    if (value != null)
                    {
                        ObservableCollection<DataModel> restoreModel = (ObservableCollection<DataModel>)value;

                        if (originalModel != null)
                        {

                            foreach (DataModel row in restoreModel)
                            {

                                // Rows are paired with the original by ArchivePath. For example, a
                                // restored row whose ArchivePath is C:\a.zip takes the status of
                                // the first original row with that same path.
                                List<DataModel> selected = originalModel.Where(f => f.ArchivePath.Equals(row.ArchivePath)).ToList();


                                // StartExtractStatus is copied straight from the original row, so
                                // the status shown does not depend on the serialization round
                                // trip.
                                row.StartExtractStatus = selected[0].StartExtractStatus;
                            }
                        }



                        // Assigned only after every row's status is set, so the grid binds to rows
                        // that are already complete.
                        base.ViewModel.MainData = restoreModel;

                    }

                    // Closing from inside the callback ends the dialog, which lets the await on
                    // RaiseShowDaialogEvent at the end of the method complete.
                    await Close();
                }

            });
            await base.RaiseShowDaialogEvent(dialog);
        }

        /// <summary>
        /// LogDialogOpenCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task LogDialogOpenCommand(object a)
        {
            MetroLogViewerDialog logDialog = new MetroLogViewerDialog();

            // The await holds the method until the viewer is closed, so the log area is reloaded
            // only afterwards.
            await base.RaiseShowDaialogEvent(logDialog);

            List<LogOutputModel> result = await Util.LogUtil.GetInstance().GetLogWithoutReadedLog();

            if (result != null)
            {
                base.ViewModel.Logs = result;
            }
        }

        /// <summary>
        /// SettingDialogOpenCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task SettingDialogOpenCommand(object a)
        {
            MetroSettingDialog dialog = new MetroSettingDialog();
            await base.RaiseShowDaialogEvent(dialog);
        }

        /// <summary>
        /// AboutDialogOpenCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task AboutDialogOpenCommand(object a)
        {
            MetroAboutDialog dialog = new MetroAboutDialog();
            await base.RaiseShowDaialogEvent(dialog);
        }

        /// <summary>
        /// MultiCompressCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task MultiCompressCommand(object a)
        {
            // The batch utility receives the live MainData collection. The empty CompressProcess
            // handler means no progress is shown for the batch, and the window is not blocked by a
            // progress dialog.
            Util.MultiCompressUtil multiCompressUtil = new Util.MultiCompressUtil(base.ViewModel.MainData);

            multiCompressUtil.CompressProcess += (sender, e) =>
            {

            };

            await multiCompressUtil.MultiCompress(false);


            // Reloaded only after the whole batch has finished, so entries from every compressed
            // row can appear together.
            List<LogOutputModel> result = await Util.LogUtil.GetInstance().GetLogWithoutReadedLog();

            if (result != null)
            {
                base.ViewModel.Logs = result;
            }
        }

        /// <summary>
        /// MultiExtractCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task MultiExtractCommand(object a)
        {
            // Same flow as MultiCompressCommand: the live collection, no progress display, and a
            // log reload once the batch has finished.
            Util.MultiExtractUtil multiExtractUtil = new Util.MultiExtractUtil(base.ViewModel.MainData);

            multiExtractUtil.ExtractProcess += (sender, e) =>
            {

            };

            await multiExtractUtil.MultiExtract();

            List<LogOutputModel> result = await Util.LogUtil.GetInstance().GetLogWithoutReadedLog();

            if (result != null)
            {
                base.ViewModel.Logs = result;
            }
        }

        /// <summary>
        /// AddItemCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task AddItemCommand(object a)
        {
            // Passes the grid's own MainData with no selected row, in contrast to EditItemCommand,
            // which passes the first selected row.
            MetroItemEditDialog dialog = new MetroItemEditDialog(new ItemEditDialogParamModel()
            {
                MainData = base.ViewModel.MainData,
                Selected = null
            });

            await base.RaiseShowDaialogEvent(dialog);
        }

        /// <summary>
        /// EditItemCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task EditItemCommand(object a)
        {
            // This is the list reference itself, not a copy. EditItemCommandCanExecute enables the
            // command only for exactly one row, so selected[0] is that row.
            List<Model.Main.DataModel> selected = base.ViewModel.DataGridSelected;

            if (selected != null)
            {
                MetroItemEditDialog dialog = new MetroItemEditDialog(new ItemEditDialogParamModel()
                {
                    MainData = base.ViewModel.MainData,
                    Selected = selected[0]
                });

                await base.RaiseShowDaialogEvent(dialog);
            }
        }

        /// <summary>
        /// EditItemCommandCanExecute
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool EditItemCommandCanExecute(object a)
        {
            // True only when exactly one row is selected; zero or several rows disable editing.
            return base.ViewModel.DataGridSelected != null && base.ViewModel.DataGridSelected.Count == 1;
        }

        /// <summary>
        /// RemoveItemCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task RemoveItemCommand(object a)
        {
            if (base.ViewModel.DataGridSelected != null)
            {
                // Nothing is removed unless the awaited confirmation returns true.
                MetroYesNoDialog dialog = new MetroYesNoDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerRemoveItem), MetroYesNoDialog.Level.Question);

                if (await base.RaiseShowDaialogEvent(dialog))
                {
                    // Removing a row from the grid raises SelectionChanged, which removes it from
                    // the selection list too, so the loop walks a copy of that list.
                    foreach (DataModel row in base.ViewModel.DataGridSelected.ToList())
                    {
                        // Removes by reference; these are the same DataModel instances that
                        // DataGridSelectionChangedCommand added from the grid.
                        base.ViewModel.MainData.Remove(row);
                    }

                    // The completion message appears only after every selected row has been
                    // removed.
                    MetroOkDialog okDialog = new MetroOkDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerRemovedItem), MetroOkDialog.Level.Info);

                    await base.RaiseShowDaialogEvent(okDialog);
                }
            }
        }

        /// <summary>
        /// RemoveItemCommandCanExecute
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool RemoveItemCommandCanExecute(object a)
        {
            // Enabled for one or more selected rows, because removal handles a multi-row
            // selection.
            return base.ViewModel.DataGridSelected != null && base.ViewModel.DataGridSelected.Count > 0;
        }

        /// <summary>
        /// DataGridSelectionChangedCommand
        /// </summary>
        /// <param name="e"></param>
        public void DataGridSelectionChangedCommand(object e)
        {
            // The binding passes the raw WPF SelectionChangedEventArgs; a direct cast throws if
            // any other argument is bound.
            SelectionChangedEventArgs a = (SelectionChangedEventArgs)e;

            if (base.ViewModel.DataGridSelected != null)
            {
                // Applies the grid's delta, first additions and then removals, so the list mirrors
                // the current selection. While the list is null, before LoadedCommand, changes are
                // ignored.
                foreach (object added in a.AddedItems)
                {
                    base.ViewModel.DataGridSelected.Add((DataModel)added);
                }

                foreach (object removed in a.RemovedItems)
                {
                    base.ViewModel.DataGridSelected.Remove((DataModel)removed);
                }
            }
        }

        /// <summary>
        /// OpenFolderCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task OpenFolderCommand(object a)
        {
            if (base.ViewModel.DataGridSelected != null)
            {
                // Collected across all rows, so that existing folders still open and a single
                // caution dialog covers every missing one.
                bool notExistFilePath = false;

                foreach (DataModel row in base.ViewModel.DataGridSelected)
                {
                    if (System.IO.Directory.Exists(row.ExtractPath))
                    {
                        // With UseShellExecute true, the shell opens the directory in the default
                        // file manager instead of trying to start the path as an executable.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(row.ExtractPath) { UseShellExecute = true });
                    }
                    else
                    {
                        notExistFilePath = true;
                    }
                }

                if (notExistFilePath)
                {
                    MetroOkDialog dialog = new MetroOkDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerNotExistFilePath), MetroOkDialog.Level.Caution);

                    await base.RaiseShowDaialogEvent(dialog);
                }
            }
        }

        /// <summary>
        /// OpenFolderCommandCanExecute
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool OpenFolderCommandCanExecute(object a)
        {
            // Same rule as RemoveItemCommandCanExecute: a non-null list with at least one row.
            if (base.ViewModel.DataGridSelected != null)
            {
                if (base.ViewModel.DataGridSelected.Count > 0)
                {
                    return true;
                }

                return false;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// CopyArchiveCommand
        /// </summary>
        /// <param name="a"></param>
        public async Task CopyArchiveCommand(object a)
        {
            if (base.ViewModel.DataGridSelected != null)
            {
                string selectPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

                string dialogTitle = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerDialogTitle);

                string dialogFileType = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerDialogFileType);

                // The save dialog starts in the user's Documents folder and offers only the .zip
                // extension.
                FileSaveDialog di = new FileSaveDialog(dialogTitle, dialogFileType, new string[] { ".zip" }, selectPath);

                if (await base.RaiseShowDaialogEvent(di))
                {
                    // Copies only the first selected row, which CopyArchiveCommandCanExecute
                    // guarantees is the only one.
                    string source = base.ViewModel.DataGridSelected[0].ArchivePath;
                    string dest = di.GetSelectItems<string>()[0];

                    Util.LogUtil log = Util.LogUtil.GetInstance();

                    // Set inside the progress callback and read after the dialog has closed; this
                    // works because the dialog event below is awaited before the check.
                    bool hasError = false;

                    MetroProgressDialog dialog = new MetroProgressDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerCopying), true, async (MetroProgressDialog.SetValue MinValue, MetroProgressDialog.SetValue MaxValue, MetroProgressDialog.SetValue CurrentValue, MetroProgressDialog.SetMessage MessageValue, MetroProgressDialog.SetClose Close, MetroProgressDialog.GetCancelStatus GetCancel, MetroProgressDialog.SetVisibleCancelButton VisibleCancelButton) =>
                    {
                        MinValue(0);
                        MaxValue(100);
                        VisibleCancelButton(false);

                        if (File.Exists(source))
                        {
                            try
                            {
                                await Task.Run(() =>
                                {
                                    // With overwrite set to true, a file already at dest is
                                    // replaced instead of raising IOException.
                                    File.Copy(source, dest, true);

                                    // The entry is only buffered here, with code 3000 on the
                                    // success path; it is written when CommitBuffer runs after the
                                    // dialog.
                                    log.AddBuffer(3000, source, dest);
                                });

                            }
                            catch (Exception e)
                            {
                                // An exception thrown inside Task.Run resurfaces at the await, so
                                // a failed copy lands here and is buffered with code 3010 and the
                                // exception text.
                                hasError = true;

                                log.AddBuffer(3010, source, dest, e.ToString());
                            }
                        }
                        else
                        {
                            // A source that no longer exists at copy time takes the same 3010
                            // path, carrying the localized not-exist message instead of an
                            // exception.
                            hasError = true;

                            string notExistArchiveMessage = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerNotExistArchive);


                            log.AddBuffer(3010, source, dest, notExistArchiveMessage);
                        }

                        await Close();
                    });

                    await RaiseShowDaialogEvent(dialog);

                    // Commits the buffered entry before the log area is reloaded below, so the
                    // reload can include it.
                    await log.CommitBuffer();

                    if (!hasError)
                    {
                        MetroOkDialog dialogOK = new MetroOkDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerCopyOk), MetroOkDialog.Level.Info);

                        await base.RaiseShowDaialogEvent(dialogOK);
                    }
                    else
                    {
                        MetroOkDialog dialogNG = new MetroOkDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerCopyError), MetroOkDialog.Level.Caution);

                        await base.RaiseShowDaialogEvent(dialogNG);
                    }



                    // ログエリアの再読込															
                    List<LogOutputModel> result = await Util.LogUtil.GetInstance().GetLogWithoutReadedLog();

                    if (result != null)
                    {
                        base.ViewModel.Logs = result;
                    }
                }

            }
        }

        /// <summary>
        /// CopyArchiveCommandCanExecute
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool CopyArchiveCommandCanExecute(object a)
        {
            // True only for exactly one selected row whose archive file exists; the foreach
            // returns on that single row during its first pass.
            if (base.ViewModel.DataGridSelected != null)
            {
                if (base.ViewModel.DataGridSelected.Count == 1)
                {
                    foreach (DataModel row in base.ViewModel.DataGridSelected)
                    {
                        if (File.Exists(row.ArchivePath))
                        {
                            return true;
                        }

                        return false;
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// OkCommand
        /// </summary>
        /// <param name="a"></param>
        public void OkCommand(object a)
        {
            // Writes the grid rows and the guide expander state into the shared settings instance,
            // then persists them.
            RalneNex.Util.SettingUtil<SettingModel> settingUtil = RalneNex.Util.SettingUtil<SettingModel>.GetInstance();

            // 保存対象設定
            settingUtil.Setting.MainData = base.ViewModel.MainData;

            // 情報依エリア開閉
            settingUtil.Setting.IsMainGuideOpen = base.ViewModel.IsExpsnderOpen;
            // SaveSetting runs before the close event, so the window closes only after the write
            // has returned.
            settingUtil.SaveSetting();


            base.RaiseCloseWindowEvent();
        }

        /// <summary>
        /// CancelCommand
        /// </summary>
        /// <param name="a"></param>
        public void CancelCommand(object a)
        {
            // Closes without writing settings; the stored MainData still holds the rows from
            // before the session, because the grid worked on a copy.
            base.RaiseCloseWindowEvent();
        }

        /// <summary>
        /// CompressNowCommand
        /// </summary>
        /// <param name="o"></param>
        public async Task CompressNowCommand(object o)
        {
            // The command parameter is the row to act on; a non-DataModel argument throws at the
            // cast.
            DataModel row = (DataModel)o;

            bool hasError = false;

            MetroProgressDialog dialog = new MetroProgressDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerCompressing), true, async (MetroProgressDialog.SetValue MinValue, MetroProgressDialog.SetValue MaxValue, MetroProgressDialog.SetValue CurrentValue, MetroProgressDialog.SetMessage MessageValue, MetroProgressDialog.SetClose Close, MetroProgressDialog.GetCancelStatus GetCancel, MetroProgressDialog.SetVisibleCancelButton VisibleCancelButton) =>
            {
                MinValue(0);
                MaxValue(100);
                VisibleCancelButton(false);

                // The utility is built over the full MainData collection, while Compress below is
                // given only this row's ArchivePath.
                Util.SingleCompressUtil singleCompressUtil = new Util.SingleCompressUtil(base.ViewModel.MainData);

                // These locals are captured by the handler below, so each dialog update happens
                // only when its value changes.
                int beforeProgressValue = 0;
                bool beforeCanCancel = false;
                string beforeProgressComment = string.Empty;

                singleCompressUtil.CompressProcess += (sender, e) =>
                {
                    // 進捗
                    if (beforeProgressValue < e.Percent)
                    {
                        // Progress only moves forward: a report at or below the last percent is
                        // ignored. For example, reports of 10, 40, 30 and 50 set the bar to 10,
                        // 40, then 50.
                        CurrentValue(e.Percent);

                        beforeProgressValue = e.Percent;
                    }

                    // 進捗メッセージ処理						
                    string progressMessage = Path.GetFileName(e.CurrentPath);

                    // Path.GetFileName returns null only for a null path. A report without
                    // CurrentPath therefore clears the message, and otherwise a file name is shown
                    // only when it differs from the last one.
                    if (progressMessage != null)
                    {
                        if (!beforeProgressComment.Equals(progressMessage))
                        {
                            MessageValue(progressMessage);
                            beforeProgressComment = progressMessage;
                        }
                    }
                    else
                    {
                        MessageValue(string.Empty);
                    }

                    // キャンセル判定
                    e.Cancel = GetCancel();


                    // キャンセルボタンの有効無効判定
                    if (beforeCanCancel != e.CanCancel)
                    {
                        VisibleCancelButton(e.CanCancel);

                        beforeCanCancel = e.CanCancel;
                    }
                };

                try
                {
                    await singleCompressUtil.Compress(row.ArchivePath);
                }
                catch (Exception)
                {
                    // Any exception becomes hasError; the error dialog is shown only after the
                    // progress dialog closes.
                    hasError = true;
                }


                // The log area is reloaded inside the dialog whether or not compression failed.
                List<LogOutputModel> result = await Util.LogUtil.GetInstance().GetLogWithoutReadedLog();

                if (result != null)
                {
                    base.ViewModel.Logs = result;
                }

                await Close();
            });

            await base.RaiseShowDaialogEvent(dialog);

            if (hasError)
            {
                MetroOkDialog errorDialog = new MetroOkDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerCompressError), MetroOkDialog.Level.Caution);

                await base.RaiseShowDaialogEvent(errorDialog);
            }
            else
            {
                // Only a successful compress marks the row OrverrideComplete; on error the row's
                // status is left unchanged.
                row.StartExtractStatus = ExtractStatusModel.Status.OrverrideComplete;
            }
        }

        /// <summary>
        /// ExtractNowCommand
        /// </summary>
        /// <param name="o"></param>
        public async Task ExtractNowCommand(object o)
        {
            DataModel row = (DataModel)o;

            bool hasError = false;

            MetroProgressDialog dialog = new MetroProgressDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerExtracting), true, async (MetroProgressDialog.SetValue MinValue, MetroProgressDialog.SetValue MaxValue, MetroProgressDialog.SetValue CurrentValue, MetroProgressDialog.SetMessage MessageValue, MetroProgressDialog.SetClose Close, MetroProgressDialog.GetCancelStatus GetCancel, MetroProgressDialog.SetVisibleCancelButton VisibleCancelButton) =>
            {
                MinValue(0);
                MaxValue(100);
                VisibleCancelButton(false);

                Util.SingleExtractUtil singleExtractUtil = new Util.SingleExtractUtil(base.ViewModel.MainData);

                int beforeProgressValue = 0;
                bool beforeCanCancel = false;
                string beforeProgressComment = string.Empty;

                // Same handler rules as in CompressNowCommand: forward-only progress, file-name
                // messages, cancel passed back, and button visibility changed only on a change.
                singleExtractUtil.ExtractProcess += (sender, e) =>
                {
                    // 進捗
                    if (beforeProgressValue < e.Percent)
                    {
                        CurrentValue(e.Percent);

                        beforeProgressValue = e.Percent;
                    }

                    // 進捗メッセージ処理						
                    string progressMessage = Path.GetFileName(e.CurrentPath);

                    if (progressMessage != null)
                    {
                        if (!beforeProgressComment.Equals(progressMessage))
                        {
                            MessageValue(progressMessage);
                            beforeProgressComment = progressMessage;
                        }
                    }
                    else
                    {
                        MessageValue(string.Empty);
                    }

                    // キャンセル判定
                    e.Cancel = GetCancel();


                    // キャンセルボタンの有効無効判定
                    if (beforeCanCancel != e.CanCancel)
                    {
                        VisibleCancelButton(e.CanCancel);

                        beforeCanCancel = e.CanCancel;
                    }
                };

                try
                {
                    // Unlike CompressNowCommand, a successful extract leaves the row's
                    // StartExtractStatus unchanged.
                    await singleExtractUtil.Extract(row.ArchivePath);
                }
                catch (Exception)
                {
                    hasError = true;
                }

                List<LogOutputModel> result = await Util.LogUtil.GetInstance().GetLogWithoutReadedLog();

                if (result != null)
                {
                    base.ViewModel.Logs = result;
                }

                await Close();
            });

            await base.RaiseShowDaialogEvent(dialog);


            if (hasError)
            {
                MetroOkDialog errorDialog = new MetroOkDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerExtractError), MetroOkDialog.Level.Caution);

                await base.RaiseShowDaialogEvent(errorDialog);
            }
        }
        #endregion
    }
}
