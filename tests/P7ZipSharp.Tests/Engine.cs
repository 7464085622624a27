using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using P7ZipSharp.NArchive;
using Xunit;

namespace P7ZipSharp.Tests;

/// <summary>
/// The engine named by P7ZIP_LIBRARY, called through its exports as a caller of the library would.
/// </summary>
public static unsafe class Engine
{
    public static readonly IntPtr Library = NativeLibrary.Load(Environment.GetEnvironmentVariable("P7ZIP_LIBRARY"));

    public static IntPtr Export(string name) => NativeLibrary.GetExport(Library, name);

    public static IntPtr CreateObject(Guid clsid, Guid iid)
    {
        IntPtr obj;
        Assert.Equal(HRESULT.S_OK, ((delegate* unmanaged<Guid*, Guid*, IntPtr*, HRESULT>)Export("CreateObject"))(&clsid, &iid, &obj));
        return obj;
    }

    public static Guid HandlerClassId(string name)
    {
        uint count;
        ((delegate* unmanaged<uint*, HRESULT>)Export("GetNumberOfFormats"))(&count);
        var getProperty = (delegate* unmanaged<uint, uint, U2M_PROPVARIANT*, HRESULT>)Export("GetHandlerProperty2");
        for (uint i = 0; i < count; i++)
        {
            U2M_PROPVARIANT prop = default;
            getProperty(i, (uint)NHandlerPropID.kName, &prop);
            if (ReadBstr(prop.bstrVal) != name)
                continue;
            prop = default;
            getProperty(i, (uint)NHandlerPropID.kClassID, &prop);
            return new Guid(new ReadOnlySpan<byte>((void*)prop.bstrVal, 16));
        }
        throw new ArgumentException("no handler " + name);
    }

    /// <summary>
    /// Creates the named handler with the interface T and wraps it.
    /// </summary>
    public static T Create<T>(string handler) where T : IUnknown
    {
        return CreateObject(HandlerClassId(handler), typeof(T).GUID).ToInterface<T>();
    }

    /// <summary>
    /// A BSTR of the engine: UTF-32 characters after a 4-byte byte length.
    /// </summary>
    public static string ReadBstr(IntPtr bstr)
    {
        return bstr == IntPtr.Zero ? null : Encoding.UTF32.GetString((byte*)bstr, Marshal.ReadInt32(bstr, -4));
    }

    /// <summary>
    /// A BSTR that the engine may free with free(bstr - 4).
    /// </summary>
    public static IntPtr MakeBstr(string text)
    {
        byte[] chars = Encoding.UTF32.GetBytes(text + "\0");
        IntPtr block = Marshal.AllocHGlobal(4 + chars.Length);
        Marshal.WriteInt32(block, chars.Length - 4);
        Marshal.Copy(chars, 0, block + 4, chars.Length);
        return block + 4;
    }

    /// <summary>
    /// Writes the files into a new folder and packs them with Debian's 7z tool; returns the
    /// archive's bytes.
    /// </summary>
    public static byte[] Pack(string name, string switches, params (string Path, string Text)[] files)
    {
        string dir = Directory.CreateTempSubdirectory("p7zip").FullName;
        foreach (var file in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file.Path)));
            File.WriteAllText(Path.Combine(dir, file.Path), file.Text);
        }
        Run(dir, $"a {switches} {name} " + string.Join(" ", Array.ConvertAll(files, f => f.Path)));
        return File.ReadAllBytes(Path.Combine(dir, name));
    }

    public static void Run(string dir, string arguments)
    {
        var start = new ProcessStartInfo("7z", arguments) { WorkingDirectory = dir, RedirectStandardOutput = true };
        using var process = Process.Start(start);
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
    }
}
