/*
 * Compresses every list row that JudgeCompress selects and reports one overall progress value,
 * using a single SingleCompressUtil for all rows. A first pass sums the sizes of the selected
 * archive paths. Each per-item progress event is then rescaled into a share of that total. A row
 * whose compression throws is reported with HasError, and the loop moves on to the next row. At
 * the end one finish event at 100 is raised. JudgeCompress decides for each row from its
 * end-compress flag, its start extract status and a registry check.
 */
using ArchiverS.Model;
using ArchiverS.Model.EventArg;
using ArchiverS.Model.Main;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ArchiverS.Util
{
    /// <summary>
    /// 一揃圧縮実処理
    /// </summary>
    /// <param name="allrows">リストの内容</param>
    class MultiCompressUtil
    {
        private readonly IList<DataModel> _allRows;

        /// <summary>
        /// Starts with a no-op handler, so raising the event needs no null check even when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler<ArchiveProcessEventArgs> CompressProcess = (_, _) => { return; };


        public MultiCompressUtil(IList<DataModel> allrows)
        {
            _allRows = allrows;
        }

        /// <summary>
        /// 実行メソッド
        /// </summary>
        public async Task MultiCompress(bool removeFolder)
        {
            //すべてのファイルサイズの合計
            long allSize = 0;
            // Keyed by ArchivePath; two selected rows with the same path make Add throw before any
            // compression starts.
            Dictionary<string, long> fileSizes = new Dictionary<string, long>();

            //既に処理が完了したファイルサイズを格納し、進捗率を計算するための値
            long finishSize = 0;

            // One instance is used for both sizing and compressing, so the progress handler
            // attached below sees every item.
            var cu = new SingleCompressUtil(_allRows);

            //圧縮を行うものだけを抽出し、ファイルサイズを取得する
            foreach (var row in _allRows)
            {
                if (JudgeCompress(row))
                {
                    var size = await cu.GetFilesSize(row.ArchivePath!);

                    fileSizes.Add(row.ArchivePath!, size);
                    allSize += size;
                }
            }

            //個々の圧縮での進捗イベントを、トータルでの進捗に変換して上位に送信する
            cu.CompressProcess += (sender, e) =>
            {
                // The allSize check avoids division by zero when every selected path has size 0 or
                // nothing was selected.
                if (e.ArchivePath != null && allSize > 0)
                {
                    //現在実行されているファイルサイズ
                    var thisSize = fileSizes[e.ArchivePath];

                    // Bytes done within the current item, e.g. thisSize 200 at Percent 50 gives v
                    // = 100.
                    var v = (long)(thisSize * e.Percent * 0.01);

                    var e2 = new ArchiveProcessEventArgs();
                    e2.ArchivePath = e.ArchivePath;
                    e2.CurrentPath = null;
                    e2.CanCancel = false;
                    e2.IsFinish = false;
                    // Example: v 100 with finishSize 300 and allSize 1000 gives (400 / 1000) * 100
                    // = 40.
                    e2.Percent = (int)(((double)(v + finishSize) / allSize) * 100);

                    if (e.IsFinish)
                    {
                        // finishSize is raised only after the percent above is computed, so the
                        // next item's events start from this item's full size.
                        finishSize += thisSize;
                    }

                    CompressProcess(this, e2);
                }
            };





            //実処理
            foreach(var row in _allRows)
            {
                if (JudgeCompress(row))
                {
                    try
                    {
                        await cu.Compress(row.ArchivePath!);
                        // The folder is removed only when both the row flag and the caller's flag
                        // are set, and only after Compress returned without throwing.
                        if(row.EndDelete && removeFolder)
                        {
                            await cu.RemoveFolder(row.ArchivePath!);
                        }
                    }
                    catch (Exception)
                    {
                        // The error event carries the failing path with Percent 0, and the loop
                        // continues with the next row.
                        var e2 = new ArchiveProcessEventArgs();
                        e2.ArchivePath = row.ArchivePath;
                        e2.CurrentPath = null;
                        e2.CanCancel = false;
                        e2.IsFinish = false;
                        e2.IsWait = false;
                        e2.HasError = true;
                        e2.Percent = 0;
                        CompressProcess(this, e2);
                    }
                }
            }//End Loop

            //終了
            var e = new ArchiveProcessEventArgs();
            // The closing event has a null path and is raised directly, not through the per-item
            // handler, so it is not filtered or rescaled.
            e.ArchivePath = null;
            e.CurrentPath = null;
            e.CanCancel = false;
            e.IsFinish = true;
            e.Percent = 100;
            CompressProcess(this, e);
        }//End Func


        /// <summary>
        /// リストの内容から、このデータを圧縮するかの判定を返す
        /// </summary>
        /// <param name="row">データ行</param>
        /// <returns>圧縮する：trueを返す</returns>
        public static bool JudgeCompress(DataModel row)
        {
            //Nullの場合も圧縮対象とする
            var b = JudgeCompress(row.EndCompress, row.StartExtractStatus);
            // A null from the overload below is treated as pack, so a registry block still reaches
            // Compress and its error path.
            return b ?? true;
        }

        /// <summary>
        /// Returns true when endCompress is set and the status is either null or
        /// Complete/OrverrideComplete, with no registry block; returns null in those same cases
        /// when the registry check is true; returns false otherwise. Example: endCompress true,
        /// status null, registry true gives null, which the overload above turns into true.
        /// </summary>
        public static bool? JudgeCompress(bool endCompress, ExtractStatusModel.Status? startExtractStatus)
        {
            // The registry is checked on every call, even when the result will be false.
            var reg = RegistryCheck.CheckNgRegistry();

            if (endCompress && startExtractStatus == null)
            {
                if (!reg)
                {
                    return true;
                }
                else
                {
                    //NULLはエラーとして送信する
                    return null;
                }
            }
            else if(endCompress && startExtractStatus != null)
            {
                if(startExtractStatus == ExtractStatusModel.Status.Complete ||
                    startExtractStatus == ExtractStatusModel.Status.OrverrideComplete)
                {
                    if (!reg)
                    {
                        return true;
                    }
                    else
                    {
                        //NULLはエラーとして送信する
                        return null;
                    }
                }
            }

            //それ以外はすべてfalse
            return false;
        }//End Func
    }//End Class
}
