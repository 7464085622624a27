using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using P7ZipSharp.Example;
using Xunit;

namespace P7ZipSharp.Tests;

/// <summary>
/// Archives made at test time with Debian's 7z tool.
/// </summary>
public static class TestArchives
{
    /// <summary>
    /// Objects handed to the engine, kept from the collector for the whole test run.
    /// </summary>
    private static readonly List<object> Handed = new List<object>();

    public static T Keep<T>(T handed)
    {
        lock (Handed)
            Handed.Add(handed);
        return handed;
    }

    /// <summary>
    /// Writes the files into a new folder and packs all of it, folders too; returns the archive's
    /// bytes.
    /// </summary>
    public static byte[] Pack(string name, string switches, params (string Path, string Text)[] files)
    {
        string dir = Directory.CreateTempSubdirectory("p7zip").FullName;
        foreach (var file in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, "in", file.Path)));
            File.WriteAllText(Path.Combine(dir, "in", file.Path), file.Text);
        }
        Run("7z", Path.Combine(dir, "in"), $"a -bd {switches} ../{name} *");
        return File.ReadAllBytes(Path.Combine(dir, name));
    }

    /// <summary>
    /// A 7z or zip archive of three files, one of them in a folder, and that folder.
    /// </summary>
    public static byte[] Sample(string name, string switches = "")
    {
        return Pack(name, switches, ("readme.txt", "read me first"), ("docs/guide.txt", "a short guide"), ("data.txt", new string('x', 1000)));
    }

    /// <summary>
    /// Opens the archive with the named handler and a managed open callback, and checks S_OK.
    /// </summary>
    public static IInArchive Open(string handler, byte[] data, string password = "", OpenCallback openCallback = null)
    {
        var archive = Engine.Create<IInArchive>(handler);
        openCallback = Keep(openCallback ?? new OpenCallback("archive", name => null, password));
        Assert.Equal(HRESULT.S_OK, archive.Open(Keep(new InStream(data)).ToIntPtr<IInStream>(), IntPtr.Zero, openCallback.ToIntPtr<IArchiveOpenCallback>()));
        return archive;
    }

    /// <summary>
    /// Extracts the items (all of them for null) into memory; returns their bytes by index, with
    /// the callback that kept their results.
    /// </summary>
    public static (Dictionary<uint, MemoryStream> Items, ExtractCallback Callback) Extract(IInArchive archive, uint[] indices, int testMode = 0, string password = "")
    {
        var items = new Dictionary<uint, MemoryStream>();
        var callback = Keep(new ExtractCallback(i => items[i] = new MemoryStream(), password));
        Assert.Equal(HRESULT.S_OK, archive.Extract(indices, indices == null ? uint.MaxValue : (uint)indices.Length, testMode, callback.ToIntPtr<IArchiveExtractCallback>()));
        return (items, callback);
    }

    /// <summary>
    /// Asks the wrapped object for the interface T and wraps the answer.
    /// </summary>
    public static T Query<T>(IUnknown unknown) where T : IUnknown
    {
        Guid iid = typeof(T).GUID;
        Assert.Equal(HRESULT.S_OK, unknown.QueryInterface(ref iid, out IntPtr answer));
        return answer.ToInterface<T>();
    }

    /// <summary>
    /// The item paths of an open archive, by index.
    /// </summary>
    public static string[] Paths(IInArchive archive)
    {
        archive.GetNumberOfItems(out uint count);
        var paths = new string[count];
        for (uint i = 0; i < count; i++)
        {
            archive.GetProperty(i, Engine.kpidPath, out var path);
            paths[i] = Engine.ReadBstr(path.bstrVal);
        }
        return paths;
    }

    /// <summary>
    /// Runs the program in the folder, checks its exit code and returns what it printed.
    /// </summary>
    public static string Run(string program, string dir, string arguments, int exitCode = 0)
    {
        var start = new ProcessStartInfo(program, arguments) { WorkingDirectory = dir, RedirectStandardOutput = true };
        using var process = Process.Start(start);
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(exitCode, process.ExitCode);
        return output;
    }
}

/// <summary>
/// A managed stream that can only be read from front to end: it answers no other interface.
/// </summary>
public class SequentialStream : CUnknown<ISequentialInStream, ISequentialInStream, ISequentialInStream, ISequentialInStream, ISequentialInStream, ISequentialInStream, ISequentialInStream>, ISequentialInStream
{
    private readonly InStream _stream;

    public SequentialStream(byte[] data)
    {
        _stream = new InStream(data);
    }

    public HRESULT Read(IntPtr data, uint size, out uint processedSize) => _stream.Read(data, size, out processedSize);
}
