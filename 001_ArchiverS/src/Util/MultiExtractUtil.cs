/*
 * Extracts each row marked StartExtract in turn with one shared SingleExtractUtil and turns its
 * per-archive progress into one overall percentage, weighted by archive file size. Sizes are
 * measured once before any work starts. A failing row is reported as an error event and the loop
 * moves on. A final event with no archive path, IsFinish set and 100 percent closes the batch.
 */
using ArchiverS.Model.EventArg;
using ArchiverS.Model.Main;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ArchiverS.Util
{
    /// <summary>
    /// 一括解凍実処理（起動時に解凍する行）
    /// </summary>
    class MultiExtractUtil
    {
        private readonly IList<DataModel> _allRows;

        public event EventHandler<ArchiveProcessEventArgs> ExtractProcess = (_, _) => { return; };

        public MultiExtractUtil(IList<DataModel> allrows)
        {
            _allRows = allrows;
        }

        /// <summary>
        /// 実行メソッド。1行の失敗はエラーイベントで知らせ、次の行に進む。
        /// </summary>
        public async Task MultiExtract()
        {
            //すべてのアーカイブサイズの合計
            long allSize = 0;
            Dictionary<string, long> fileSizes = new Dictionary<string, long>();
            long finishSize = 0;

            var eu = new SingleExtractUtil(_allRows);

            foreach (var row in _allRows)
            {
                if (row.StartExtract)
                {
                    // A missing archive counts as 0 bytes here; its Extract call then fails and is
                    // reported as an error.
                    var size = File.Exists(row.ArchivePath) ? new FileInfo(row.ArchivePath).Length : 0;

                    fileSizes.Add(row.ArchivePath, size);
                    allSize += size;
                }
            }

            //個々の解凍での進捗イベントを、トータルでの進捗に変換して上位に送信する
            eu.ExtractProcess += (sender, e) =>
            {
                if (e.ArchivePath != null && allSize > 0)
                {
                    var thisSize = fileSizes[e.ArchivePath];
                    // Example: archives of 100 and 200 bytes give allSize 300. After the first
                    // finishes, finishSize is 100, and the second at 50 percent gives v = 100 and
                    // (100 + 100) / 300 * 100 = 66 percent.
                    var v = (long)(thisSize * e.Percent * 0.01);

                    var e2 = new ArchiveProcessEventArgs();
                    e2.ArchivePath = e.ArchivePath;
                    e2.Percent = (int)(((double)(v + finishSize) / allSize) * 100);

                    // finishSize grows only after this event's percentage is computed, so an
                    // archive's finish event counts it once, through v.
                    if (e.IsFinish)
                    {
                        finishSize += thisSize;
                    }

                    // Only the path and the total percentage are passed on; the wait, cancel and
                    // current-file fields are not copied.
                    ExtractProcess(this, e2);
                }
            };

            //実処理
            foreach (var row in _allRows)
            {
                if (row.StartExtract)
                {
                    try
                    {
                        await eu.Extract(row.ArchivePath);
                    }
                    catch (Exception)
                    {
                        var e2 = new ArchiveProcessEventArgs();
                        e2.ArchivePath = row.ArchivePath;
                        e2.HasError = true;
                        ExtractProcess(this, e2);
                    }
                }
            }

            //終了
            var e = new ArchiveProcessEventArgs();
            e.IsFinish = true;
            e.Percent = 100;
            ExtractProcess(this, e);
        }
    }
}
