/*
 * Runs the view models behind the list editor, the main window, the tray icon and the dialogs
 * through their commands. Each test then checks what the command left in the list, the saved
 * settings file, the log database or the message resources. Several tests touch process-wide
 * state: the settings singleton, the log, the loaded language and XDG_DATA_HOME. The language and
 * data-folder tests put back what they change.
 */
using System.Collections.ObjectModel;
using ArchiverS.Model;
using ArchiverS.Model.DataBase;
using ArchiverS.Model.DataBase.LogModel;
using ArchiverS.Model.Main;
using ArchiverS.Util;
using ArchiverS.ViewModel;
using ArchiverS.ViewModel.Dialog;
using RalneNex.Util;
using Xunit;

namespace ArchiverS.Tests;

/// <summary>
/// The list, the tray menu and the dialogs, run through their view models.
/// </summary>
public class WindowJobTests
{
    /// <summary>
    /// Rows built here carry only the two paths, which the duplicate checks compare.
    /// </summary>
    static DataModel Row(string archive, string folder) => new() { ArchivePath = archive, ExtractPath = folder };

    [Fact]
    public async Task AddingRefusesEmptyAndDuplicatePathsThenAddsTheRow()
    {
        var data = new ObservableCollection<DataModel> { Row(@"C:\A.zip", @"C:\A") };
        var vm = new ItemEditDialogViewModel { MainData = data };

        // OK with both paths empty reports both problems, one per line, and keeps the dialog open.
        await TestEnvironment.Run(vm.OkCommand);
        Assert.Equal("Enter the archive." + Environment.NewLine + "Enter the folder.", vm.SaveCheck);

        // Differs from the existing row only in case, yet is refused as a duplicate, so the
        // archive comparison ignores case.
        vm.ArchivePath = @"c:\a.zip";
        vm.ExtractPath = @"C:\B";
        await TestEnvironment.Run(vm.OkCommand);
        Assert.Equal("The archive is already in the list.", vm.SaveCheck);
        // A refused save leaves the dialog open and the list untouched.
        Assert.False(vm.IsDialogClosed);

        vm.ArchivePath = @"C:\B.zip";
        vm.StartExtract = true;
        await TestEnvironment.Run(vm.OkCommand);
        Assert.True(vm.IsDialogClosed);
        // The new row is appended after the existing one with the entered values, StartExtract
        // included.
        Assert.Equal((@"C:\B.zip", @"C:\B", true), (data[1].ArchivePath, data[1].ExtractPath, data[1].StartExtract));
    }

    [Fact]
    public async Task EditingKeepsTheRowsOwnPathsButRefusesAnothersThenChangesTheRow()
    {
        var data = new ObservableCollection<DataModel> { Row(@"C:\A.zip", @"C:\A"), Row(@"C:\B.zip", @"C:\B") };
        // Setting Selected makes this an edit of data[0]; LoadedCommand copies that row's values
        // into the dialog's fields.
        var vm = new ItemEditDialogViewModel { MainData = data, Selected = data[0] };
        await TestEnvironment.Run(vm.LoadedCommand);
        Assert.Equal(@"C:\A.zip", vm.ArchivePath);

        // Matching the other row's folder, even in another case, is refused, while this row's own
        // unchanged archive path does not count as a duplicate of itself.
        vm.ExtractPath = @"c:\b";
        await TestEnvironment.Run(vm.OkCommand);
        Assert.Equal("The folder is already in the list.", vm.SaveCheck);

        vm.ExtractPath = @"C:\A2";
        vm.EndCompress = true;
        await TestEnvironment.Run(vm.OkCommand);
        Assert.True(vm.IsDialogClosed);
        // The edit changes data[0] in place instead of adding a row.
        Assert.Equal((@"C:\A.zip", @"C:\A2", true), (data[0].ArchivePath, data[0].ExtractPath, data[0].EndCompress));
    }

    [Fact]
    public async Task RemovingTheSelectedRowsAndOkSaveTheList()
    {
        var keep = Row("keep.zip", "keep");
        var vm = new MainWindowViewModel { MainData = new ObservableCollection<DataModel> { Row("1.zip", "1"), keep, Row("2.zip", "2"), Row("3.zip", "3") } };
        await TestEnvironment.Run(vm.LoadedCommand);
        // Selects three of the four rows, leaving keep unselected.
        vm.DataGridSelected.AddRange(vm.MainData.Where(r => r != keep));
        // The grid drops a removed row from its selection, as SelectionChanged does.
        vm.MainData.CollectionChanged += (s, e) => vm.DataGridSelected.RemoveAll(r => e.OldItems!.Contains(r));
        var questions = new List<object>();
        // Records each confirmation dialog and answers yes, so removal goes ahead.
        vm.ShowDialogEvent += (s, e) => { questions.Add(e.Dialog); e.SetResult(true); };

        Assert.True(vm.RemoveItemCommand.CanExecute(null));
        await TestEnvironment.Run(vm.RemoveItemCommand);
        Assert.Equal(new[] { keep }, vm.MainData);
        // Three rows are removed after two confirmation dialogs.
        Assert.Equal(2, questions.Count);

        // Closing the guide expander is saved as IsMainGuideOpen false.
        vm.IsExpsnderOpen = false;
        await TestEnvironment.Run(vm.OkCommand);
        // Reads the file on disk rather than the singleton, so the check shows that OK wrote it.
        SettingModel saved = TestEnvironment.ReadSettingFile();
        Assert.Equal("keep.zip", Assert.Single(saved.MainData).ArchivePath);
        Assert.False(saved.IsMainGuideOpen);
    }

    [Fact]
    public void FirstStartPlacesTheDatabaseInANewPerUserFolder()
    {
        string? home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        // A new empty data folder acts as a first start; the finally block restores the shared
        // root for the other tests.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestEnvironment.NewFolder());
        try
        {
            DataBaseUtil.SetupDataBase();
            // SetupDataBase must create the database file under the new per-user folder when none
            // is there yet.
            Assert.True(File.Exists(DataBaseUtil.GetFilePath()));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        }
    }

    [Fact]
    public async Task TrayLoadRemovesLogsThreeDaysOld()
    {
        // Just over three days old, so the tray's load removes it, while the two-day-old entry
        // stays; the log shows each one as "An error occurred: " followed by Info1.
        var old = new LogMainModel { ID = Guid.NewGuid().ToString(), Code = 9999, Info1 = "old", WriteDate = DateTime.Now.AddDays(-3).AddMinutes(-1) };
        var recent = new LogMainModel { ID = Guid.NewGuid().ToString(), Code = 9999, Info1 = "recent", WriteDate = DateTime.Now.AddDays(-2) };
        await DataBaseAccessService.WriteLog(new List<LogMainModel> { old, recent });

        var vm = new TaskTrayIconViewModel();
        await TestEnvironment.Run(vm.LoadedCommand);

        List<string> logs = await TestEnvironment.LogMessages();
        Assert.DoesNotContain("An error occurred: old", logs);
        Assert.Contains("An error occurred: recent", logs);
        Assert.Equal("/Icon/AppIcon.ico", vm.TrayIconPath);
    }

    [Fact]
    public void TrayMenuIsEnabledOnlyWhileNoWindowIsOpenAndCloseAndCompressOnlyWithSomethingToPack()
    {
        var vm = new TaskTrayIconViewModel();
        // One row to compress at the end; while its start extraction is Cancel, close-and-compress
        // stays disabled.
        TestEnvironment.Setting.MainData = new ObservableCollection<DataModel> { new() { ArchivePath = "a.zip", EndCompress = true, StartExtractStatus = ExtractStatusModel.Status.Cancel } };
        Assert.True(vm.MainWindowOpenCommand!.CanExecute(null));
        Assert.True(vm.AppExitCommand!.CanExecute(null));
        Assert.False(vm.MenuClosedCommand!.CanExecute(null));

        // Once the row's extraction is Complete there is something to pack, and the menu entry
        // turns on.
        TestEnvironment.Setting.MainData[0].StartExtractStatus = ExtractStatusModel.Status.Complete;
        Assert.True(vm.MenuClosedCommand.CanExecute(null));

        // An open main window disables both opening it again and close-and-compress.
        vm.IsMainWindowOpend = true;
        Assert.False(vm.MainWindowOpenCommand.CanExecute(null));
        Assert.False(vm.MenuClosedCommand.CanExecute(null));
        vm.IsMainWindowOpend = false;
        // While the auto extractor runs, exiting the app is refused.
        vm.IsRunningAutoExtractor = true;
        Assert.False(vm.AppExitCommand.CanExecute(null));
    }

    [Fact]
    public async Task LogViewerShowsErrorsFirstAndMarksShownLogsReadOnClose()
    {
        await LogUtil.WriteLog(1000, "info.zip", "info");
        // Logged with no extra text; this entry appears under the error filter, while the 1000
        // entry appears only once the filter is off.
        await LogUtil.WriteLog(1030, "error.zip");
        var vm = new LogViewerDialogViewModel();

        await TestEnvironment.Run(vm.LoadedCommand);
        // The viewer opens with the error filter on, showing only error-level entries.
        Assert.True(vm.IsErrorLog);
        Assert.All(vm.Logs!, l => Assert.Equal(LogOutputConvModel.MessageLevel.Error, l.Level));
        Assert.Contains(vm.Logs!, l => l.Message!.Contains("error.zip"));

        // Turning the filter off and rerunning ChangeIsErrorLogCommand reloads entries of every
        // level.
        vm.IsErrorLog = false;
        await TestEnvironment.Run(vm.ChangeIsErrorLogCommand);
        Assert.Contains(vm.Logs!, l => l.Message!.Contains("info.zip"));

        // Close marks the shown logs as read, leaving no unread ones, and the command then
        // disables itself.
        await TestEnvironment.Run(vm.CloseCommand);
        Assert.False(vm.CloseCommand.CanExecute(null));
        Assert.Empty(await LogUtil.GetInstance().GetLogWithoutReadedLog());
    }

    [Fact]
    public async Task SettingsListTheLanguageFilesAndOkSavesTheChoice()
    {
        var vm = new SettingDialogViewModel();
        await TestEnvironment.Run(vm.LoadedCommand);
        // One entry per language file, listed by display name.
        Assert.Equal(new[] { "English", "日本語" }, vm.Languages!.Select(l => l.Name));

        // The choice is stored as the language file's path, not its display name.
        vm.SelectedLanguage = vm.Languages![1].FilePath;
        vm.CancelTimeValue = 7;
        await TestEnvironment.Run(vm.OkCommand);

        SettingModel saved = TestEnvironment.ReadSettingFile();
        Assert.Equal((vm.Languages[1].FilePath, 7), (saved.Language, saved.CancelTimeValue));
        Assert.True(vm.IsDialogClosed);
    }

    [Fact]
    public async Task AboutShowsALicenceTextOnItsTabAndBackReturns()
    {
        var vm = new AboutDialogViewModel();
        await TestEnvironment.Run(vm.LoadedCommand);
        // Index 2 of the licence list is an entry whose text names MIT.
        LicenseModel licence = vm.Licenses[2];

        await TestEnvironment.Run(vm.ViewLicenseTextCommand, licence);
        // Viewing a licence switches to the second tab and fills LicenseText from the chosen
        // entry.
        Assert.Equal((1, licence.Text), (vm.TabIndex, vm.LicenseText));
        Assert.Contains("MIT", vm.LicenseText);

        await TestEnvironment.Run(vm.BackTabCommand);
        Assert.Equal(0, vm.TabIndex);
    }

    [Fact]
    public void MessagesAreTranslatedByTheLoadedLanguageAndFilled()
    {
        // Finds the Japanese file among the listed languages by its display name.
        string japanese = XmlMessageUtil.GetLanguages().Values.Single(l => l.Name == "日本語").FilePath!;
        try
        {
            XmlMessageUtil.LoadLanguage(japanese);
            Assert.Equal("a.zip を b に解凍しました。", XmlMessageUtil.GetMessageAsAid(AppResource.LogExtractOk, "a.zip", "b"));
            // A null argument fills its slot with nothing, leaving two spaces where the name would
            // be.
            Assert.Equal("解凍しませんでした：アーカイブ  が見つかりません。", XmlMessageUtil.GetMessageAsAid(AppResource.LogExtractNotFound, new string?[] { null }));
        }
        finally
        {
            // Loading null returns to the English messages, as the final assert checks; doing it
            // in finally keeps a failed assert from leaving other tests in Japanese.
            XmlMessageUtil.LoadLanguage(null);
        }
        Assert.Equal("Extracted a.zip into b.", XmlMessageUtil.GetMessageAsAid(AppResource.LogExtractOk, "a.zip", "b"));
    }
}
