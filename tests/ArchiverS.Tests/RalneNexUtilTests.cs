/*
 * Exercises the RalneNex helpers against small sample types. These include a settings singleton
 * that starts from defaults and later reloads from its file, reflection helpers that read, write
 * and copy members by name, a stream reader for value types, a command-event raiser, a thread
 * waiter and an XML writer. The sample types above the tests carry exactly the members the
 * reflection tests reach for: a static field, a private field, a private property and an ICommand
 * property.
 */
using System.IO.Pipes;
using System.Windows.Input;
using System.Xml.Serialization;
using RalneNex.Util;
using Xunit;

namespace ArchiverS.Tests;

public class SampleSetting
{
    public string? Name { get; set; }
}

public interface ISample
{
    string? Name { get; set; }
}

public class Sample : ISample
{
    /// <summary>
    /// Public and static so GetStaticField can read it through the type alone, with no instance;
    /// the test expects 7.
    /// </summary>
    public static int Count = 7;
    /// <summary>
    /// Reachable only through reflection; GetField is expected to return 3.
    /// </summary>
    private readonly int _hidden = 3;
    public string? Name { get; set; }
    public int Size { get; set; }
    /// <summary>
    /// Private, so SetProperty and GetProperty must find non-public properties; it starts as "s"
    /// and is expected to read "changed" after the write.
    /// </summary>
    private string Secret { get; set; } = "s";
    /// <summary>
    /// Get-only, so the same command instance keeps the handler the test attaches and
    /// CallCanExecuteEvent reaches it.
    /// </summary>
    public ICommand Command { get; } = new SampleCommand();
}

public class SampleCommand : ICommand
{
    public event EventHandler? CanExecuteChanged;
    /// <summary>
    /// True only while a handler is attached, so the command's state follows the event's
    /// subscribers.
    /// </summary>
    public bool CanExecute(object? parameter) => CanExecuteChanged != null;
    public void Execute(object? parameter) { }
}

public class RalneNexUtilTests
{
    [Fact]
    public void SettingUtilStartsFromDefaultsThenReadsBackWhatWasSaved()
    {
        SettingUtil<SampleSetting>.InitialSetting("SampleCompany", "SampleProduct");
        SettingUtil<SampleSetting> first = SettingUtil<SampleSetting>.GetInstance()!;
        // IsInitialData is expected true here, with Name null, since nothing has been saved under
        // this company and product yet.
        Assert.True(SettingUtil<SampleSetting>.IsInitialData);
        Assert.Null(first.Setting!.Name);

        first.Setting.Name = "saved";
        first.SaveSetting();

        // A fresh start: the singleton is gone and the file is read again.
        typeof(SettingUtil<SampleSetting>).GetField("_setting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.SetValue(null, null);
        // Clearing the static _setting field forces GetInstance to load again, now from the file
        // SaveSetting wrote, so IsInitialData turns false and Name reads "saved".
        SettingUtil<SampleSetting> fresh = SettingUtil<SampleSetting>.GetInstance()!;
        Assert.False(SettingUtil<SampleSetting>.IsInitialData);
        Assert.Equal("saved", fresh.Setting!.Name);
    }

    [Fact]
    public void ReflectionUtilReadsAndWritesMembersByName()
    {
        var sample = new Sample();
        ReflectionUtil.SetProperty(sample, "Secret", "changed");
        // Covers the overload with an explicit type argument; the call above infers its type from
        // sample.
        ReflectionUtil.SetProperty<Sample>(sample, "Size", 5);
        Assert.Equal("changed", ReflectionUtil.GetProperty<string>(sample, "Secret"));
        Assert.Equal(5, ReflectionUtil.GetProperty(sample, "Size"));
        Assert.Equal(3, ReflectionUtil.GetField<int>(sample, "_hidden"));
        Assert.Equal(7, ReflectionUtil.GetStaticField<int>(typeof(Sample), "Count"));
    }

    [Fact]
    public void CopyPropertyCopiesByInterfaceOrByName()
    {
        var source = new Sample { Name = "a", Size = 9 };
        var byInterface = new Sample();
        // Copying through ISample moves only that interface's members, so Name arrives and Size
        // stays at 0.
        ReflectionUtil.CopyProperty<ISample>(source, byInterface);
        Assert.Equal("a", byInterface.Name);
        Assert.Equal(0, byInterface.Size);

        var byName = new Sample();
        // With object as the type, properties are matched by name across the whole class, so both
        // Name "a" and Size 9 arrive.
        ReflectionUtil.CopyProperty((object)source, byName);
        Assert.Equal(("a", 9), (byName.Name, byName.Size));
    }

    [Fact]
    public void GetValyTypeReadsAValueFromAStream()
    {
        // Four bytes of an int followed by two of a short, in BitConverter's byte order; each read
        // consumes its value's size, so the second read starts at offset 4.
        var stream = new MemoryStream(BitConverter.GetBytes(0x12345678).Concat(BitConverter.GetBytes((short)-2)).ToArray());
        Assert.Equal(0x12345678, ReflectionUtil.GetValyType<int>(stream));
        Assert.Equal((short)-2, ReflectionUtil.GetValyType<short>(stream));

        // A pipe hands over what has arrived so far, here half of the value.
        using var server = new AnonymousPipeServerStream(PipeDirection.Out);
        using var client = new AnonymousPipeClientStream(PipeDirection.In, server.ClientSafePipeHandle);
        byte[] bytes = BitConverter.GetBytes(0x12345678);
        server.Write(bytes, 0, 2);
        // The last two bytes arrive 200 ms later, so the read must keep waiting until all four are
        // in instead of returning after two.
        _ = Task.Delay(200).ContinueWith(t => server.Write(bytes, 2, 2));
        Assert.Equal(0x12345678, ReflectionUtil.GetValyType<int>(client));
    }

    [Fact]
    public void CallCanExecuteEventRaisesEveryCommandsHandlers()
    {
        var sample = new Sample();
        object? sender = null;
        sample.Command.CanExecuteChanged += (s, e) => sender = s;
        // The handler records the sender, which must be sample itself, not its command.
        ReflectionUtil.CallCanExecuteEvent(sample);
        Assert.Same(sample, sender);
    }

    [Fact]
    public async Task WaitThreadCompletionReturnsOnlyAfterTheThreadsEnd()
    {
        int ended = 0;
        // Thread i sleeps 200·i ms (0, 200, 400), so they end at different times; ended reaching 3
        // shows the wait covered every thread.
        var threads = Enumerable.Range(0, 3).Select(i => new Thread(() => { Thread.Sleep(200 * i); Interlocked.Increment(ref ended); })).ToList();
        threads.ForEach(t => t.Start());
        await ThreadUtil.WaitThreadCompletion(threads);
        Assert.Equal(3, ended);
    }

    [Fact]
    public void XmlOutUtilWritesWhatXmlSerializerReadsBack()
    {
        string path = Path.Combine(TestEnvironment.NewFolder(), "out.xml");
        // Non-ASCII text checks that what WriteXml writes survives a round trip through
        // XmlSerializer unchanged.
        XmlOutUtil.WriteXml(path, new List<SampleSetting> { new() { Name = "日本語" } });
        using var reader = new StreamReader(path);
        var read = (List<SampleSetting>)new XmlSerializer(typeof(List<SampleSetting>)).Deserialize(reader)!;
        Assert.Equal("日本語", Assert.Single(read).Name);
    }
}
