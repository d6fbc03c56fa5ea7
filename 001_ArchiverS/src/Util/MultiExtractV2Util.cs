/*
 * Extracts all StartExtract rows at the same time. Each row runs on a thread-pool task with its
 * own SingleExtractUtil, and each archive's events are forwarded unchanged, so handlers run on
 * several threads at once. GetTargets builds one ExtractStatusModel per such row, in the same
 * order, so a view can match events by ArchivePath.
 */
using ArchiverS.Model;
using ArchiverS.Model.EventArg;
using ArchiverS.Model.Main;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ArchiverS.Util
{
    /// <summary>
    /// 起動時に解凍する行を、すべて同時に解凍する
    /// </summary>
    class MultiExtractV2Util
    {
        private readonly IList<DataModel> _allRows;

        /// <summary>
        /// 各アーカイブの進捗。複数のスレッドから発生する。
        /// </summary>
        public event EventHandler<ArchiveProcessEventArgs> ExtractProcess = (_, _) => { return; };

        public MultiExtractV2Util(IList<DataModel> allrows)
        {
            _allRows = allrows;
        }

        /// <summary>
        /// 解凍する行ごとの状態
        /// </summary>
        public ObservableCollection<ExtractStatusModel> GetTargets()
        {
            return new ObservableCollection<ExtractStatusModel>(_allRows.Where(r => r.StartExtract).Select(r => new ExtractStatusModel { FileName = r.ArchivePath }));
        }

        /// <summary>
        /// 実行メソッド。失敗した行はエラーイベントで知らせる。
        /// </summary>
        public async Task MultiExtractV2(CancellationToken token)
        {
            await Task.WhenAll(_allRows.Where(r => r.StartExtract).Select(row => Task.Run(async () =>
            {
                var eu = new SingleExtractUtil(_allRows);
                eu.ExtractProcess += (sender, e) =>
                {
                    // Copies the token state into each event before forwarding it, and a handler
                    // may still set Cancel itself. SingleExtractUtil acts on Cancel only before
                    // each entry, so cancelling stops each archive at its next entry and raises no
                    // finish event.
                    e.Cancel = token.IsCancellationRequested;
                    ExtractProcess(this, e);
                };

                try
                {
                    await eu.Extract(row.ArchivePath);
                }
                catch (Exception)
                {
                    var e = new ArchiveProcessEventArgs();
                    e.ArchivePath = row.ArchivePath;
                    e.HasError = true;
                    ExtractProcess(this, e);
                }
            })).ToList());
        }
    }
}
