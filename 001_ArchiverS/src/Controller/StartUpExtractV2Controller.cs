/*
 * Runs the automatic extraction window shown at startup. After rendering it reads the settings,
 * and a positive CancelTimeValue starts a countdown during which the user can cancel. Without a
 * cancel, ExtractArchive subscribes to the extractor's progress events and passes each one to the
 * UI thread. There it updates the matching status row and copies that status into the MainData
 * row. When the run ends it shows a caution dialog if an error was flagged, then closes. On
 * cancel, every listed target is marked Cancel in MainData and the window closes, and missing
 * settings or MainData close the window at once.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using ArchiverS.Util;
using ArchiverS.Model;
using ArchiverS.ViewModel;
using ArchiverS.View.Trigger;

namespace ArchiverS.Controller
{
    internal class StartUpExtractV2Controller : RalneNex.Controller.AbstractController<StartUpExtractV2ViewModel>
    {
        /// <summary>
        /// コンテントレンダー処理
        /// </summary>
        /// <param name="a">アーギュメント</param>
        /// <returns>
        /// Task非同期操作
        /// </returns>
        public async Task ContentRenderedCommand(object a)
        {
            RalneNex.Util.SettingUtil<SettingModel> model = RalneNex.Util.SettingUtil<SettingModel>.GetInstance();
            SettingModel setting = model.Setting;

            if (setting != null)
            {
                if (setting.CancelTimeValue.HasValue == true)
                {
                    // For example, a stored value of 3 gives a countdown of about three seconds.
                    this.ViewModel.CancelTimeMaxValue = setting.CancelTimeValue.Value;

                    // Zero or a negative value leaves the countdown hidden. A missing value keeps
                    // the view model's defaults.
                    if (this.ViewModel.CancelTimeMaxValue > 0)
                    {
                        this.ViewModel.IsCancelTime = true;
                    }
                }

                System.Collections.ObjectModel.ObservableCollection<Model.Main.DataModel> mainDatas = setting.MainData;

                if(mainDatas != null)
                {
                    // GetTargets supplies the status rows shown during the countdown and updated
                    // later by the progress handler.
                    MultiExtractV2Util extractor = new MultiExtractV2Util(mainDatas);

                    this.ViewModel.ExtractStatuses = extractor.GetTargets();

                    // Each 500 ms delay yields to the UI, so a cancel click can set IsCancelClick
                    // between steps. With a maximum of 3 the loop adds 0.5 six times, then stops
                    // at 3.0, and a click is noticed within about half a second.
                    while(this.ViewModel.CancelTimeValue < this.ViewModel.CancelTimeMaxValue && this.ViewModel.IsCancelClick == false)
                    {
                        await Task.Delay(500);
                        this.ViewModel.CancelTimeValue += 0.5;
                    }

                    this.ViewModel.IsCancelTime = false;

                    if (this.ViewModel.IsCancelClick == false)
                    {
                        await this.ExtractArchive(extractor);
                    }
                    else
                    {
                        // Status rows without a FileName are skipped. The others are matched to
                        // MainData by exact, case-sensitive ArchivePath equality.
                        foreach(ExtractStatusModel stat in this.ViewModel.ExtractStatuses)
                        {
                            if(stat.FileName != null)
                            {
                                List<Model.Main.DataModel> targetDatas = mainDatas.Where(f => f.ArchivePath.Equals(stat.FileName)).ToList();

                                targetDatas[0].StartExtractStatus = ExtractStatusModel.Status.Cancel;
                            }
                        }

                        this.RaiseCloseWindowEvent();
                    }
                }
                else
                {
                    this.RaiseCloseWindowEvent();
                }
            }
            else
            {
                this.RaiseCloseWindowEvent();
            }
        }

        /// <summary>
        /// キャンセルコマンド
        /// </summary>
        /// <param name="a">アーギュメント</param>
        public void CancellCommand(object a)
        {
            // Only sets the flag that the countdown loop polls. ExtractArchive never reads it, so
            // it has no effect once extraction has begun.
            this.ViewModel.IsCancelClick = true;
        }

        /// <summary>
        /// アーカイブ解凍
        /// </summary>
        /// <returns>
        /// Task非同期操作
        /// </returns>
        private async Task ExtractArchive(MultiExtractV2Util extractor)
        {
            SynchronizationContext sc;

            // MainData is read again from the settings singleton, so the same collection the
            // countdown used is updated.
            System.Collections.ObjectModel.ObservableCollection<Model.Main.DataModel> mainDatas = RalneNex.Util.SettingUtil<SettingModel>.GetInstance().Setting.MainData;

            if (mainDatas != null)
            {
                CancellationTokenSource cts = new CancellationTokenSource();

                // The context is captured on the thread that awaits here. Send runs each update on
                // that context and waits for it to finish, so events raised off the UI thread can
                // still touch bound objects. If the context is null, every event is ignored.
                sc = SynchronizationContext.Current;

                extractor.ExtractProcess += (s, args) =>
                {
                    if (sc != null)
                    {
                        sc.Send(p =>
                        {
                            List<ExtractStatusModel> extractStatusModel = this.ViewModel.ExtractStatuses.Where(w =>
                            {
                                if (w.FileName != null && w.FileName.Equals(args.ArchivePath) == true)
                                {
                                    return true;
                                }

                                return false;
                            }).ToList();

                            // 判読不能エラー判定
                            if (args.HasError == true)
                            {
                                extractStatusModel[0].ExtractStatus = ExtractStatusModel.Status.Alrt;
                                this.ViewModel.HasError = true;
                            }
                            // ファイル使用中
                            else if (args.IsWait == true)
                            {
                                if (extractStatusModel[0].ExtractStatus != ExtractStatusModel.Status.Sleep)
                                {
                                    extractStatusModel[0].ExtractStatus = ExtractStatusModel.Status.Sleep;
                                }

                                if (extractStatusModel[0].IsWait == false)
                                {
                                    extractStatusModel[0].IsWait = true;
                                }

                                extractStatusModel[0].WaitCount = args.WaitCount;

                                // A wait count of 0 marks the whole run as failed, so the caution
                                // dialog appears at the end.
                                if (args.WaitCount == 0)
                                {
                                    this.ViewModel.HasError = true;
                                }
                            }
                            // 解凍完了
                            else if (args.IsFinish == true)
                            {
                                extractStatusModel[0].ExtractStatus = ExtractStatusModel.Status.Complete;
                                extractStatusModel[0].ProgressValue = args.Percent;
                            }
                            // 解凍中
                            else
                            {
                                if (extractStatusModel[0].ExtractStatus != ExtractStatusModel.Status.Run)
                                {
                                    extractStatusModel[0].ExtractStatus = ExtractStatusModel.Status.Run;
                                    // Moving back to Run clears the waiting marker that an earlier
                                    // wait event set.
                                    extractStatusModel[0].IsWait = false;
                                }

                                // Progress only moves forward, so 40 followed by 35 keeps 40. A
                                // finish event sets Percent directly.
                                if (extractStatusModel[0].ProgressValue < args.Percent)
                                {
                                    extractStatusModel[0].ProgressValue = args.Percent;
                                }
                            }

                            // The status is mirrored onto the MainData row, so the outcome stays
                            // recorded outside this window.
                            List<Model.Main.DataModel> targetDatas = mainDatas.Where(f => f.ArchivePath.Equals(args.ArchivePath)).ToList();

                            targetDatas[0].StartExtractStatus = extractStatusModel[0].ExtractStatus;
                        }, null);
                    }
                };

                // Returns once the multi-extract run completes. The error dialog is awaited before
                // the window closes.
                await extractor.MultiExtractV2(cts.Token);

                if (this.ViewModel.HasError == true)
                {
                    MetroOkDialog dialog = new MetroOkDialog(RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.StartUpExtractV2ExtractError), MetroOkDialog.Level.Caution);

                    await this.RaiseShowDaialogEvent(dialog);
                }
            }

            // Reached on every path, including a null MainData, so the window always closes after
            // this method.
            this.RaiseCloseWindowEvent();
        }

    }
}
