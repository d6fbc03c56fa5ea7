/*
 * Tests that run real zip archives through extraction and compression in fresh temporary folders.
 * They cover the main view model's bulk extract and compress commands, the single extract and
 * compress jobs with their progress events and cancellation, and failures on missing or broken
 * input. They also check packing at the end. Each test builds rows with Row and checks the files,
 * archive contents and log messages that result.
 */
using System.Collections.ObjectModel;
using ArchiverS.Model;
using ArchiverS.Model.EventArg;
using ArchiverS.Model.Main;
using ArchiverS.Util;
using ArchiverS.ViewModel;
using Xunit;

namespace ArchiverS.Tests;

/// <summary>
/// Extracting and compressing: the main window's bulk jobs, the single jobs behind "extract now" and
/// "compress now", and packing at the end.
/// </summary>
public class ArchiveJobTests
{
    /// <summary>
    /// Builds a row whose archive is folder/name.zip and whose extract folder is folder/name, with
    /// both extracting at start and compressing at end on by default.
    /// </summary>
    static DataModel Row(string folder, string name, bool extract = true, bool compress = true) => new()
    {
        ArchivePath = Path.Combine(folder, name + ".zip"),
        ExtractPath = Path.Combine(folder, name),
        StartExtract = extract,
        EndCompress = compress,
    };

    /// <summary>
    /// Round trip: extract both rows, then edit, add and delete files in one folder, then compress,
    /// and check that each archive mirrors its folder exactly.
    /// </summary>
    [Fact]
    public async Task ExtractAllThenCompressAllMakeEachArchiveHoldExactlyItsFolder()
    {
        string folder = TestEnvironment.NewFolder();
        DataModel a = Row(folder, "a"), b = Row(folder, "b");
        TestEnvironment.MakeZip(a.ArchivePath, ("keep.txt", "k"), ("sub/change.txt", "old"), ("gone.txt", "g"));
        TestEnvironment.MakeZip(b.ArchivePath, ("b.txt", "b"));
        var vm = new MainWindowViewModel { MainData = new ObservableCollection<DataModel> { a, b } };

        await TestEnvironment.Run(vm.MultiExtractCommand);

        Assert.Equal("old", File.ReadAllText(Path.Combine(a.ExtractPath, "sub", "change.txt")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(b.ExtractPath, "b.txt")));
        Assert.Contains(vm.Logs, l => l.Message == $"Extracted {a.ArchivePath} into {a.ExtractPath}.");

        File.WriteAllText(Path.Combine(a.ExtractPath, "sub", "change.txt"), "new");
        File.WriteAllText(Path.Combine(a.ExtractPath, "added.txt"), "added");
        File.Delete(Path.Combine(a.ExtractPath, "gone.txt"));

        // Compression rebuilds the archive from the folder's current contents, so the deleted
        // gone.txt must be absent and the added file present.
        await TestEnvironment.Run(vm.MultiCompressCommand);

        // Entry names use '/' for nested files, as in "sub/change.txt".
        Assert.Equal(new Dictionary<string, string> { ["keep.txt"] = "k", ["sub/change.txt"] = "new", ["added.txt"] = "added" },
            TestEnvironment.ReadZip(a.ArchivePath));
        Assert.Equal(new Dictionary<string, string> { ["b.txt"] = "b" }, TestEnvironment.ReadZip(b.ArchivePath));
        Assert.Contains(vm.Logs, l => l.Message == $"Compressed {a.ExtractPath} into {a.ArchivePath}.");
    }

    [Fact]
    public async Task ExtractReportsRisingProgressAndStopsWhenCancelled()
    {
        string folder = TestEnvironment.NewFolder();
        DataModel row = Row(folder, "a");
        TestEnvironment.MakeZip(row.ArchivePath, ("1.txt", "1"), ("2.txt", "22"), ("3.txt", "333"));
        var rows = new List<DataModel> { row };

        var percents = new List<int>();
        var util = new SingleExtractUtil(rows);
        util.ExtractProcess += (s, e) => percents.Add(e.Percent);
        await util.Extract(row.ArchivePath);
        // Files of 1, 2 and 3 bytes total 6, and the expected percents match truncated byte
        // progress: 1 of 6 gives 16, 3 of 6 gives 50, and 6 of 6 gives 100.
        Assert.Equal(new[] { 0, 16, 50, 100 }, percents);
        Assert.Equal(3, Directory.GetFiles(row.ExtractPath).Length);

        Directory.Delete(row.ExtractPath, true);
        var cancelled = new SingleExtractUtil(rows);
        // Cancelling only when cancel is allowed and the current entry is 2.txt stops extraction
        // after 1.txt, so the folder holds that file alone.
        cancelled.ExtractProcess += (s, e) => e.Cancel = e.CanCancel && e.CurrentPath!.EndsWith("2.txt");
        await cancelled.Extract(row.ArchivePath);
        Assert.Equal(new[] { "1.txt" }, Directory.GetFiles(row.ExtractPath).Select(Path.GetFileName));
    }

    [Fact]
    public async Task ExtractOfAMissingOrBrokenArchiveLogsAndThrows()
    {
        string folder = TestEnvironment.NewFolder();
        DataModel row = Row(folder, "missing"), broken = Row(folder, "broken");
        File.WriteAllText(broken.ArchivePath, "not a zip");
        var util = new SingleExtractUtil(new List<DataModel> { row, broken });

        // A missing archive raises FileNotFoundException, and a file that is not a zip raises
        // InvalidDataException. Each is also logged, the second with the exception's own message.
        await Assert.ThrowsAsync<FileNotFoundException>(() => util.Extract(row.ArchivePath));
        var ex = await Assert.ThrowsAsync<InvalidDataException>(() => util.Extract(broken.ArchivePath));

        List<string> logs = await TestEnvironment.LogMessages();
        Assert.Contains($"Did not extract: the archive {row.ArchivePath} was not found.", logs);
        Assert.Contains($"Could not extract {broken.ArchivePath} into {broken.ExtractPath}: {ex.Message}", logs);
    }

    [Fact]
    public async Task CompressReportsProgressAndACancelLeavesTheArchiveAsItWas()
    {
        string folder = TestEnvironment.NewFolder();
        DataModel row = Row(folder, "a");
        Directory.CreateDirectory(row.ExtractPath);
        File.WriteAllText(Path.Combine(row.ExtractPath, "1.txt"), "1");
        File.WriteAllText(Path.Combine(row.ExtractPath, "2.txt"), "2");
        var rows = new List<DataModel> { row };

        var events = new List<ArchiveProcessEventArgs>();
        var util = new SingleCompressUtil(rows);
        util.CompressProcess += (s, e) => events.Add(e);
        await util.Compress(row.ArchivePath);
        // With two files, progress goes 0, 50, 100, and only the final event is expected to carry
        // IsFinish.
        Assert.Equal(new[] { 0, 50, 100 }, events.Select(e => e.Percent));
        Assert.True(events[^1].IsFinish);
        Assert.Contains($"Created the archive {row.ArchivePath} from {row.ExtractPath}.", await TestEnvironment.LogMessages());

        File.WriteAllText(Path.Combine(row.ExtractPath, "3.txt"), "3");
        var cancelled = new SingleCompressUtil(rows);
        // Cancelling at the first chance must leave the earlier archive intact, still holding only
        // 1.txt and 2.txt rather than the new 3.txt, and must leave no archive.tmp file behind.
        cancelled.CompressProcess += (s, e) => e.Cancel = e.CanCancel;
        await cancelled.Compress(row.ArchivePath);
        Assert.Equal(new[] { "1.txt", "2.txt" }, TestEnvironment.ReadZip(row.ArchivePath).Keys.Order());
        Assert.False(File.Exists(row.ArchivePath + ".tmp"));
    }

    [Fact]
    public async Task CompressOfAMissingOrEmptyFolderLogsAndThrows()
    {
        DataModel row = Row(TestEnvironment.NewFolder(), "a");
        var util = new SingleCompressUtil(new List<DataModel> { row });

        // A missing folder gives DirectoryNotFoundException, and an existing but empty folder
        // gives IOException. Neither case creates an archive file.
        await Assert.ThrowsAsync<DirectoryNotFoundException>(() => util.Compress(row.ArchivePath));
        Directory.CreateDirectory(row.ExtractPath);
        await Assert.ThrowsAsync<IOException>(() => util.Compress(row.ArchivePath));

        List<string> logs = await TestEnvironment.LogMessages();
        Assert.Contains($"Did not compress into {row.ArchivePath}: the folder {row.ExtractPath} was not found.", logs);
        Assert.Contains($"Did not compress {row.ExtractPath} into {row.ArchivePath}: the folder is empty.", logs);
        Assert.False(File.Exists(row.ArchivePath));
    }

    [Fact]
    public async Task PackingAtTheEndSkipsRowsCancelledOrFailedAtStartAndDeletesMarkedFolders()
    {
        string folder = TestEnvironment.NewFolder();
        DataModel done = Row(folder, "done"), cancelled = Row(folder, "cancelled"), failed = Row(folder, "failed");
        // Only the row whose start extraction completed should be packed; Cancel and Alrt stand
        // for rows that were cancelled or failed.
        done.StartExtractStatus = ExtractStatusModel.Status.Complete;
        done.EndDelete = true;
        cancelled.StartExtractStatus = ExtractStatusModel.Status.Cancel;
        failed.StartExtractStatus = ExtractStatusModel.Status.Alrt;
        foreach (DataModel row in new[] { done, cancelled, failed })
        {
            Directory.CreateDirectory(row.ExtractPath);
            File.WriteAllText(Path.Combine(row.ExtractPath, "f.txt"), row.ExtractPath);
        }

        var percents = new List<int>();
        var util = new MultiCompressUtil(new List<DataModel> { done, cancelled, failed });
        util.CompressProcess += (s, e) => percents.Add(e.Percent);
        // Expected result: done is zipped and, having EndDelete, its folder is removed; cancelled
        // and failed get no archive and keep their folders; the last progress report is 100.
        await util.MultiCompress(true);

        Assert.Equal(new Dictionary<string, string> { ["f.txt"] = done.ExtractPath }, TestEnvironment.ReadZip(done.ArchivePath));
        Assert.False(Directory.Exists(done.ExtractPath));
        Assert.False(File.Exists(cancelled.ArchivePath));
        Assert.False(File.Exists(failed.ArchivePath));
        Assert.True(Directory.Exists(cancelled.ExtractPath));
        Assert.Equal(100, percents[^1]);
    }
}
