/*
 * Compresses a row's folder into its archive and can delete the folder afterwards, finding the row
 * by its exact archive path. Compress checks the Windows setting, that the folder exists and that
 * it has entries; each failed check logs a code and throws. It then runs Pack on the thread pool.
 * Pack updates a temporary copy of the archive, keeping unchanged entries and rewriting the rest,
 * and replaces the archive only when it completes, so a cancel or an error leaves the old archive
 * as it was.
 */
using ArchiverS.Model.Compress;
using ArchiverS.Model.EventArg;
using ArchiverS.Model.Main;
using RalneNex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace ArchiverS.Util
{
    /// <summary>
    /// 1つのフォルダの圧縮実処理
    /// </summary>
    class SingleCompressUtil
    {
        private readonly IList<DataModel> _allRows;

        public event EventHandler<ArchiveProcessEventArgs> CompressProcess = (_, _) => { return; };

        public SingleCompressUtil(IList<DataModel> allrows)
        {
            _allRows = allrows;
        }

        private DataModel GetRow(string archivePath)
        {
            // First throws InvalidOperationException when no row has this path; string.Equals here
            // is ordinal and case-sensitive.
            return _allRows.First(r => r.ArchivePath.Equals(archivePath));
        }

        /// <summary>
        /// このアーカイブの行のフォルダにあるファイルの合計サイズ。読めない場合は0。
        /// </summary>
        /// <param name="archivePath">アーカイブのパス</param>
        public async Task<long> GetFilesSize(string archivePath)
        {
            var row = GetRow(archivePath);
            try
            {
                // Walks the whole folder tree on the thread pool. Any failure, such as a missing
                // folder, is logged as 5000 and returns 0 instead of throwing.
                return await Task.Run(() => new DirectoryInfo(row.ExtractPath).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length));
            }
            catch (Exception ex)
            {
                await LogUtil.WriteLog(5000, row.ExtractPath, ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// このアーカイブの行のフォルダを圧縮し、アーカイブの内容をフォルダと同じにする。失敗時は例外を投げる。
        /// </summary>
        /// <param name="archivePath">アーカイブのパス</param>
        public async Task Compress(string archivePath)
        {
            var row = GetRow(archivePath);

            // 終了時の圧縮をシャットダウンで守れない設定では圧縮しない
            if (RegistryCheck.CheckNgRegistry())
            {
                var reason = XmlMessageUtil.GetMessageAsAid(AppResource.MainWindowControllerRegistryError);
                await LogUtil.WriteLog(2040, archivePath, row.ExtractPath, reason);
                throw new InvalidOperationException(reason);
            }

            if (!Directory.Exists(row.ExtractPath))
            {
                await LogUtil.WriteLog(2020, archivePath, row.ExtractPath);
                throw new DirectoryNotFoundException(row.ExtractPath);
            }

            if (!Directory.EnumerateFileSystemEntries(row.ExtractPath).Any())
            {
                await LogUtil.WriteLog(2010, archivePath, row.ExtractPath);
                throw new IOException(row.ExtractPath);
            }

            // Taken before Pack, which creates the archive, so the success log can tell a new
            // archive (2000) from an update (2030).
            var isNew = !File.Exists(archivePath);
            bool done;
            try
            {
                done = await Task.Run(() => Pack(archivePath, row.ExtractPath));
            }
            catch (Exception ex)
            {
                await LogUtil.WriteLog(2040, archivePath, row.ExtractPath, ex.Message);
                throw;
            }

            // 中断時はアーカイブを変えず、ログも終了イベントも出さない
            if (done)
            {
                await LogUtil.WriteLog(isNew ? 2000 : 2030, archivePath, row.ExtractPath);

                var e = new ArchiveProcessEventArgs();
                e.ArchivePath = archivePath;
                e.IsFinish = true;
                e.Percent = 100;
                CompressProcess(this, e);
            }
        }

        /// <summary>
        /// アーカイブの複製を更新し、終わったら置き換える。変わっていない（相対パスと秒までの更新日時が同じ）ものはそのまま残す。
        /// </summary>
        /// <returns>中断されたらfalse</returns>
        private bool Pack(string archivePath, string folder)
        {
            // The archive path with .tmp added. An existing file there is overwritten by the copy,
            // and the temp file is deleted in finally; after a successful Move there is nothing
            // left to delete.
            var temp = archivePath + ".tmp";
            try
            {
                if (File.Exists(archivePath))
                {
                    File.Copy(archivePath, temp, true);
                }

                // Update mode opens the copy, or creates an empty archive when there was none. The
                // using block must close the archive before the Move below.
                using (var zip = ZipFile.Open(temp, ZipArchiveMode.Update))
                {
                    var files = new DirectoryInfo(folder).EnumerateFileSystemInfos("*", SearchOption.AllDirectories)
                        .Select(i => new FolderInFile(folder) { FullName = i.FullName, UpdateDate = i.LastWriteTime, IsFolder = i is DirectoryInfo })
                        .ToList();

                    var kept = new List<FolderInFile>();
                    // ToList takes a snapshot, because Delete removes the entry from zip.Entries
                    // and would break a live enumeration.
                    foreach (var entry in zip.Entries.ToList())
                    {
                        var inner = new InnerFileInfo { FullName = entry.FullName.TrimEnd('/'), UpdateDate = entry.LastWriteTime.DateTime, IsFolder = entry.FullName.EndsWith('/') };
                        // Folders need only inner.Equals to hold. Files must also have an equal
                        // update date; otherwise the old entry is deleted and the file is written
                        // again below.
                        var same = files.FirstOrDefault(f => inner.Equals(f) && (f.IsFolder || f.UpdateDate == inner.UpdateDate));
                        if (same != null)
                        {
                            kept.Add(same);
                        }
                        else
                        {
                            entry.Delete();
                        }
                    }

                    // Every item on disk without a kept entry is written. Folders weigh 0 bytes,
                    // so only file sizes drive the percentage.
                    var changed = files.Except(kept).ToDictionary(f => f, f => f.IsFolder ? 0 : new FileInfo(f.FullName).Length);
                    long allSize = changed.Values.Sum();
                    long finishSize = 0;

                    foreach (var (f, size) in changed)
                    {
                        var e = new ArchiveProcessEventArgs();
                        e.ArchivePath = archivePath;
                        e.CurrentPath = f.FullName;
                        e.CanCancel = true;
                        // Computed before the item is written, so it never reaches 100 here; for
                        // example, 100 of 400 changed bytes done gives 25. The finish event in
                        // Compress reports 100.
                        e.Percent = allSize > 0 ? (int)(finishSize * 100 / allSize) : 0;
                        CompressProcess(this, e);

                        if (e.Cancel)
                        {
                            // Returning here disposes the temporary archive and deletes it in
                            // finally, leaving the original archive untouched.
                            return false;
                        }

                        if (f.IsFolder)
                        {
                            // A folder entry is its relative path with a trailing slash, stamped
                            // with the folder's write time.
                            zip.CreateEntry(f.FullNameWithoutBaseFolder + "/").LastWriteTime = f.UpdateDate;
                        }
                        else
                        {
                            zip.CreateEntryFromFile(f.FullName, f.FullNameWithoutBaseFolder);
                            finishSize += size;
                        }
                    }
                }

                File.Move(temp, archivePath, true);
                return true;
            }
            finally
            {
                File.Delete(temp);
            }
        }

        /// <summary>
        /// このアーカイブの行のフォルダを削除する。失敗時は例外を投げる。
        /// </summary>
        /// <param name="archivePath">アーカイブのパス</param>
        public async Task RemoveFolder(string archivePath)
        {
            // Does not check EndDelete; the caller decides whether to delete. Success is logged as
            // 4020; failure is logged as 4030 and rethrown.
            var row = GetRow(archivePath);
            try
            {
                await Task.Run(() => Directory.Delete(row.ExtractPath, true));
            }
            catch (Exception ex)
            {
                await LogUtil.WriteLog(4030, row.ExtractPath, ex.Message);
                throw;
            }

            await LogUtil.WriteLog(4020, row.ExtractPath);
        }
    }
}
