using System.Diagnostics;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using ArchiverS.Model;
using ArchiverS.Util;
using RalneNex.Util;
using RalneNex.ViewModel;
using Xunit;

// Settings and LogUtil are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArchiverS.Tests;

/// <summary>
/// Lays out the per-user folder as App.OnStartup does, under a temporary XDG_DATA_HOME
/// (LocalApplicationData on Linux), and helpers for archives and commands.
/// </summary>
static class TestEnvironment
{
    public static string Root { get; } = Directory.CreateTempSubdirectory("archivers-tests").FullName;

    [ModuleInitializer]
    internal static void Start()
    {
        // Types whose members name Window load with the PresentationFramework stand-in (tests/WpfStandIn).
        System.Runtime.Loader.AssemblyLoadContext.Default.Resolving += (context, name) =>
        {
            string path = Path.Combine(AppContext.BaseDirectory, "wpf", name.Name + ".dll");
            return File.Exists(path) ? context.LoadFromAssemblyPath(path) : null;
        };
        // GetFolderPath answers only with a folder that exists.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Root, "data")).FullName);
        FileVersionInfo info = FileVersionInfo.GetVersionInfo(typeof(SettingModel).Assembly.Location);
        SettingUtil<SettingModel>.InitialSetting(info.CompanyName!, info.ProductName!);
        SettingUtil<SettingModel>.GetInstance();
        DataBaseUtil.SetupDataBase();
    }

    public static SettingModel Setting => SettingUtil<SettingModel>.GetInstance()!.Setting!;

    /// <summary>
    /// The settings file as a fresh start reads it.
    /// </summary>
    public static SettingModel ReadSettingFile()
    {
        string path = Path.Combine(Root, "data", "RalneNex", "ArchiverS", "Setting", "data.xml");
        using var reader = new StreamReader(path);
        return (SettingModel)new System.Xml.Serialization.XmlSerializer(typeof(SettingModel)).Deserialize(reader)!;
    }

    /// <summary>
    /// A new empty folder for one test.
    /// </summary>
    public static string NewFolder() => Directory.CreateTempSubdirectory("case").FullName;

    /// <summary>
    /// Writes a zip holding the given files, dated in the past.
    /// </summary>
    public static void MakeZip(string path, params (string Name, string Text)[] files)
    {
        using ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create);
        foreach (var (name, text) in files)
        {
            ZipArchiveEntry entry = zip.CreateEntry(name);
            entry.LastWriteTime = new DateTime(2020, 1, 2, 3, 4, 6);
            using var writer = new StreamWriter(entry.Open());
            writer.Write(text);
        }
    }

    /// <summary>
    /// The archive's files and their texts, by name.
    /// </summary>
    public static Dictionary<string, string> ReadZip(string path)
    {
        using ZipArchive zip = ZipFile.OpenRead(path);
        return zip.Entries.Where(e => !e.FullName.EndsWith('/'))
            .ToDictionary(e => e.FullName, e => new StreamReader(e.Open()).ReadToEnd());
    }

    /// <summary>
    /// Runs a view model's command as the view would, and waits for it to finish.
    /// </summary>
    public static Task Run(System.Windows.Input.ICommand? command, object? parameter = null)
    {
        return ((ControllerCommand)command!).ExecuteAsync(parameter);
    }

    /// <summary>
    /// The messages of the log as the log viewer shows them.
    /// </summary>
    public static async Task<List<string>> LogMessages()
    {
        return (await LogUtil.GetInstance().GetLogs()).Select(l => l.Message!).ToList();
    }
}
