/*
 * Drives the start-up extraction view model through its commands as the window does. A prepared
 * settings list holds one row marked for extraction next to one that is not, and the
 * content-rendered command then extracts at once, counts down first, or waits on a locked archive.
 * Each test checks the extracted folder, the status rows the view model publishes, the row's
 * recorded status, and the close and dialog events. The settings singleton is shared, so Prepare
 * resets MainData and CancelTimeValue for each test.
 */
using System.Collections.ObjectModel;
using ArchiverS.Model;
using ArchiverS.Model.Main;
using ArchiverS.ViewModel;
using RalneNex.Model.EventArg;
using Xunit;

namespace ArchiverS.Tests;

/// <summary>
/// The start-up extraction window's job, run through its view model as the window runs it.
/// </summary>
public class StartUpExtractTests
{
    /// <summary>
    /// A cancelTime of null starts extraction at once; a number starts a countdown first, which the
    /// cancel test needs.
    /// </summary>
    static (DataModel Row, StartUpExtractV2ViewModel Vm) Prepare(int? cancelTime)
    {
        string folder = TestEnvironment.NewFolder();
        var row = new DataModel { ArchivePath = Path.Combine(folder, "a.zip"), ExtractPath = Path.Combine(folder, "a"), StartExtract = true };
        TestEnvironment.MakeZip(row.ArchivePath, ("a.txt", "a"));
        // Only the first row has StartExtract set, so the second is skipped and exactly one status
        // entry is expected.
        TestEnvironment.Setting.MainData = new ObservableCollection<DataModel> { row, new() { ArchivePath = "other.zip", ExtractPath = "other" } };
        TestEnvironment.Setting.CancelTimeValue = cancelTime;
        // The window's UI thread: progress from the worker threads is sent through it.
        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        return (row, new StartUpExtractV2ViewModel());
    }

    [Fact]
    public async Task WithoutCountdownEachMarkedRowIsExtractedAndMarkedComplete()
    {
        var (row, vm) = Prepare(null);
        bool closed = false;
        vm.CloseWindowEvent += (s, e) => closed = true;

        await TestEnvironment.Run(vm.ContentRenderedCommand);

        Assert.Equal("a", File.ReadAllText(Path.Combine(row.ExtractPath, "a.txt")));
        ExtractStatusModel status = Assert.Single(vm.ExtractStatuses!);
        // The status row names the archive path and ends at a progress of 100.0.
        Assert.Equal((row.ArchivePath, ExtractStatusModel.Status.Complete, 100.0), (status.FileName, status.ExtractStatus, status.ProgressValue));
        Assert.Equal(ExtractStatusModel.Status.Complete, row.StartExtractStatus);
        Assert.True(closed);

        // With no list there is nothing to extract, and the window still closes.
        TestEnvironment.Setting.MainData = null!;
        // A new view model reads the now-null list; MainData is set back to an empty list
        // afterwards so later tests sharing the setting do not find null.
        vm = new StartUpExtractV2ViewModel();
        closed = false;
        vm.CloseWindowEvent += (s, e) => closed = true;
        await TestEnvironment.Run(vm.ContentRenderedCommand);
        TestEnvironment.Setting.MainData = new();
        Assert.True(closed);
    }

    [Fact]
    public async Task CancelDuringTheCountdownExtractsNothing()
    {
        var (row, vm) = Prepare(5);
        // Not awaited: during the 5-second countdown the job is still waiting, so IsCancelTime is
        // already true and the cancel command can run meanwhile.
        Task job = TestEnvironment.Run(vm.ContentRenderedCommand);
        Assert.True(vm.IsCancelTime);
        await TestEnvironment.Run(vm.CancellCommand);
        await job;

        Assert.False(vm.IsCancelTime);
        // With nothing extracted the target folder was never created, and the row records Cancel
        // rather than Complete.
        Assert.False(Directory.Exists(row.ExtractPath));
        Assert.Equal(ExtractStatusModel.Status.Cancel, row.StartExtractStatus);
    }

    [Fact]
    public async Task AnArchiveHeldElsewhereIsWaitedForThenGivenUp()
    {
        var (row, vm) = Prepare(null);
        var waitCounts = new List<int>();
        vm.ExtractStatuses = null;
        // Hooks the first status row as soon as the job publishes its list, so every WaitCount
        // change is recorded from the start.
        vm.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(vm.ExtractStatuses))
            {
                vm.ExtractStatuses![0].PropertyChanged += (s2, e2) =>
                {
                    if (e2.PropertyName == nameof(ExtractStatusModel.WaitCount))
                    {
                        waitCounts.Add(vm.ExtractStatuses[0].WaitCount);
                    }
                };
            }
        };
        ShowDialogEventArgs? dialog = null;
        // Answers the dialog with true at once so the job can finish after reporting the failure.
        vm.ShowDialogEvent += (s, e) => { dialog = e; e.SetResult(true); };

        // FileShare.None keeps the archive locked for the whole run, so every retry fails.
        using (new FileStream(row.ArchivePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
            await TestEnvironment.Run(vm.ContentRenderedCommand);
        }

        // WaitCount runs 9, 8, … 0, ten waits in all, before the row is given up and marked Alrt.
        Assert.Equal(Enumerable.Range(0, 10).Reverse(), waitCounts);
        Assert.Equal(ExtractStatusModel.Status.Alrt, vm.ExtractStatuses![0].ExtractStatus);
        Assert.True(vm.HasError);
        Assert.NotNull(dialog);
        Assert.False(Directory.Exists(row.ExtractPath));
        Assert.Contains($"Gave up extracting {row.ArchivePath}: another program kept it in use.", await TestEnvironment.LogMessages());
    }
}
