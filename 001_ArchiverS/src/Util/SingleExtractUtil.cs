/*
 * Extracts one row's archive into its folder. Extract checks that the file exists, opens it
 * through OpenArchive, which retries while another program holds it, and runs ExtractEntries on
 * the thread pool. Each outcome is logged by code, and each failure ends in an exception. Progress
 * events go out before each entry; a handler may cancel there, which stops extraction and raises
 * no finish event.
 */
using ArchiverS.Model.EventArg;
using ArchiverS.Model.Main;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace ArchiverS.Util
{
    /// <summary>
    /// 1つのアーカイブの解凍実処理
    /// </summary>
    class SingleExtractUtil
    {
        /// <summary>
        /// アーカイブが他のプログラムで使用中のとき、待機する回数
        /// </summary>
        private const int WAIT_COUNT = 10;

        /// <summary>
        /// 待機の間隔（ミリ秒）
        /// </summary>
        private const int WAIT_INTERVAL = 1000;

        private readonly IList<DataModel> _allRows;

        public event EventHandler<ArchiveProcessEventArgs> ExtractProcess = (_, _) => { return; };

        public SingleExtractUtil(IList<DataModel> allrows)
        {
            _allRows = allrows;
        }

        /// <summary>
        /// リストのこのアーカイブの行を、その解凍先フォルダに解凍する。失敗時は例外を投げる。
        /// </summary>
        /// <param name="archivePath">アーカイブのパス</param>
        public async Task Extract(string archivePath)
        {
            var row = _allRows.First(r => r.ArchivePath.Equals(archivePath));

            if (!File.Exists(archivePath))
            {
                await LogUtil.WriteLog(1030, archivePath);
                throw new FileNotFoundException(null, archivePath);
            }

            // 使用中のまま待機が尽きたらnull
            bool? done;
            try
            {
                using var zip = await OpenArchive(archivePath);
                // done is null when OpenArchive gave up, false when a handler cancelled and true
                // when every entry was written. The using disposes the archive before the try
                // ends.
                done = zip == null ? null : await Task.Run(() => ExtractEntries(zip, archivePath, row.ExtractPath));
            }
            catch (Exception ex)
            {
                await LogUtil.WriteLog(1010, archivePath, row.ExtractPath, ex.Message);
                throw;
            }

            if (done == null)
            {
                await LogUtil.WriteLog(1020, archivePath);
                // Thrown outside the try, so running out of waits is logged only as 1020 and not
                // also as 1010.
                throw new IOException(archivePath);
            }

            // 中断時はログも終了イベントも出さない
            if (done == true)
            {
                await LogUtil.WriteLog(1000, archivePath, row.ExtractPath);

                var e = new ArchiveProcessEventArgs();
                e.ArchivePath = archivePath;
                e.IsFinish = true;
                e.Percent = 100;
                ExtractProcess(this, e);
            }
        }

        /// <summary>
        /// アーカイブを開く。他のプログラムで使用中なら、待機回数を減らしながら待ち、0になったらnullを返す。
        /// </summary>
        private async Task<ZipArchive?> OpenArchive(string archivePath)
        {
            var waitCount = WAIT_COUNT;
            while (true)
            {
                try
                {
                    // Only an IOException while the file still exists counts as "in use". Other
                    // exceptions, or the file disappearing, propagate to Extract.
                    return ZipFile.OpenRead(archivePath);
                }
                catch (IOException) when (File.Exists(archivePath))
                {
                    //使用中
                }

                waitCount--;

                // Wait events have CanCancel false, and Cancel set on them is not read.
                var e = new ArchiveProcessEventArgs();
                e.ArchivePath = archivePath;
                e.IsWait = true;
                e.WaitCount = waitCount;
                ExtractProcess(this, e);

                // With WAIT_COUNT at 10 this gives ten attempts, wait events reporting 9 down to
                // 0, and nine one-second delays. The last failure returns null at once.
                if (waitCount == 0)
                {
                    return null;
                }

                await Task.Delay(WAIT_INTERVAL);
            }
        }

        /// <summary>
        /// エントリを1つずつ解凍する。各エントリの前（書きかけのファイルが無い時点）で中断を受け付ける。
        /// </summary>
        /// <returns>中断されたらfalse</returns>
        private bool ExtractEntries(ZipArchive zip, string archivePath, string folder)
        {
            // Sum of uncompressed entry lengths. When all entries are empty, the check below
            // reports 0 percent rather than dividing by zero.
            long allSize = zip.Entries.Sum(entry => entry.Length);
            long finishSize = 0;

            // Creates the target folder even when the archive has no entries.
            Directory.CreateDirectory(folder);

            foreach (var entry in zip.Entries)
            {
                var path = Path.Combine(folder, entry.FullName);

                var e = new ArchiveProcessEventArgs();
                e.ArchivePath = archivePath;
                e.CurrentPath = path;
                e.CanCancel = true;
                e.Percent = allSize > 0 ? (int)(finishSize * 100 / allSize) : 0;
                ExtractProcess(this, e);

                // Cancelling here leaves no half-written file, but entries already written stay in
                // the folder.
                if (e.Cancel)
                {
                    return false;
                }

                if (entry.FullName.EndsWith('/'))
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                    // Overwrites any existing file at the same path.
                    entry.ExtractToFile(path, true);
                }

                finishSize += entry.Length;
            }

            return true;
        }
    }
}
