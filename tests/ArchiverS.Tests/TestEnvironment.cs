using System.Runtime.CompilerServices;
using Xunit;

// Settings are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArchiverS.Tests;

/// <summary>
/// Points LocalApplicationData (XDG_DATA_HOME on Linux) at a temporary folder.
/// </summary>
static class TestEnvironment
{
    public static string Root { get; } = Directory.CreateTempSubdirectory("archivers-tests").FullName;

    [ModuleInitializer]
    internal static void Start()
    {
        // GetFolderPath answers only with a folder that exists.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Root, "data")).FullName);
    }

    /// <summary>
    /// A new empty folder for one test.
    /// </summary>
    public static string NewFolder() => Directory.CreateTempSubdirectory("case").FullName;
}
