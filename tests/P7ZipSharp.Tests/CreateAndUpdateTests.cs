/*
 * Tests writing and updating archives through the engine's IOutArchive. UpdateCallback is the
 * managed object the engine queries during UpdateItems. For each index it says whether the item is
 * kept from the source archive or is new; for new items it supplies properties, a content stream
 * and, when asked, a password. Write runs one update into a memory stream, and each test then
 * reopens those bytes with TestArchives helpers to check paths and extracted text. The cases cover
 * three formats, appending to the sample 7z, level and thread settings, and the "he" option with
 * right and wrong passwords.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using P7ZipSharp.Example;
using Xunit;
using static P7ZipSharp.Tests.TestArchives;

namespace P7ZipSharp.Tests;

/// <summary>
/// Gives the engine the items of a new archive: the first keptItems come from the archive being
/// updated, the others are new. It answers ICryptoGetTextPassword2 with the password it was given.
/// </summary>
public class UpdateCallback : CUnknown<IArchiveUpdateCallback, IProgress, ICryptoGetTextPassword2, IArchiveUpdateCallback, IArchiveUpdateCallback, IArchiveUpdateCallback, IArchiveUpdateCallback>, IArchiveUpdateCallback, ICryptoGetTextPassword2
{
    private const uint kpidAttrib = 9, kpidMTime = 12;
    /// <summary>
    /// Indices below this count refer to items of the archive being updated; new items are numbered
    /// after them.
    /// </summary>
    private readonly uint _keptItems;
    private readonly (string Path, string Text)[] _newItems;
    private readonly string _password;
    private readonly FILETIME _now;
    /// <summary>
    /// Holds a reference to each stream handed to the engine for as long as the callback lives.
    /// </summary>
    private readonly List<InStream> _streams = new List<InStream>();

    /// <summary>
    /// Records every SetOperationResult value in call order; the tests expect each to be 0.
    /// </summary>
    public readonly List<int> Results = new List<int>();
    public int ProgressCalls;

    /// <summary>
    /// A new item whose text is null is a folder.
    /// </summary>
    public UpdateCallback(uint keptItems, string password, params (string Path, string Text)[] newItems)
    {
        _keptItems = keptItems;
        _newItems = newItems;
        _password = password;
        long now = DateTime.UtcNow.ToFileTimeUtc();
        // Splits the 64-bit FILETIME count into its low and high 32 bits; for example,
        // 0x0000000100000002 gives low 2 and high 1.
        _now = new FILETIME { dwLowDateTime = (uint)now, dwHighDateTime = (uint)(now >> 32) };
    }

    public HRESULT SetTotal(ulong total)
    {
        ProgressCalls++;
        return HRESULT.S_OK;
    }

    public HRESULT SetCompleted(IntPtr completeValue)
    {
        ProgressCalls++;
        return HRESULT.S_OK;
    }

    public HRESULT GetUpdateItemInfo(uint index, out int newData, out int newProps, out uint indexInArchive)
    {
        // Kept items take both data and properties from indexInArchive = index. New items set both
        // flags and use uint.MaxValue as their source index.
        bool kept = index < _keptItems;
        newData = newProps = kept ? 0 : 1;
        indexInArchive = kept ? index : uint.MaxValue;
        return HRESULT.S_OK;
    }

    public HRESULT GetProperty(uint index, uint propID, out U2M_PROPVARIANT value)
    {
        // New items are numbered after the kept ones: with keptItems 5, index 5 reads
        // _newItems[0].
        var (path, text) = _newItems[index - _keptItems];
        // An unlisted property ID returns S_OK with the value left at default, vt 0.
        value = default;
        switch (propID)
        {
            case Engine.kpidPath:
                value.vt = VARTYPE.VT_BSTR;
                value.bstrVal = Engine.MakeBstr(path);
                break;
            case Engine.kpidIsDir:
                value.vt = VARTYPE.VT_BOOL;
                // -1 is the PROPVARIANT true value and 0 is false; a null text marks a folder.
                value.boolVal = (short)(text == null ? -1 : 0);
                break;
            case Engine.kpidSize:
                value.vt = VARTYPE.VT_UI8;
                // Size is the UTF-8 byte count, matching the bytes GetStream serves; a folder
                // reports 0.
                value.uhVal.QuadPart = (ulong)Encoding.UTF8.GetByteCount(text ?? "");
                break;
            case kpidMTime:
                value.vt = VARTYPE.VT_FILETIME;
                value.filetime = _now;
                break;
            case kpidAttrib:
                value.vt = VARTYPE.VT_UI4;
                // Folders and files get different attribute values.
                value.ulVal = text == null ? 0x10u : 0x20u;
                break;
        }
        return HRESULT.S_OK;
    }

    public HRESULT GetStream(uint index, out IntPtr inStream)
    {
        string text = _newItems[index - _keptItems].Text;
        // A folder returns S_OK with a null stream.
        inStream = IntPtr.Zero;
        if (text != null)
        {
            _streams.Add(new InStream(Encoding.UTF8.GetBytes(text)));
            inStream = _streams[^1].ToIntPtr<ISequentialInStream>();
        }
        return HRESULT.S_OK;
    }

    public HRESULT SetOperationResult(int operationResult)
    {
        Results.Add(operationResult);
        return HRESULT.S_OK;
    }

    public HRESULT CryptoGetTextPassword2(out int passwordIsDefined, out IntPtr password)
    {
        passwordIsDefined = _password == null ? 0 : 1;
        // Without a password it still returns a BSTR, of the empty string, with passwordIsDefined
        // 0.
        password = Engine.MakeBstr(_password ?? "");
        return HRESULT.S_OK;
    }
}

public class CreateAndUpdateTests
{
    private static readonly (string Path, string Text)[] Items = { ("notes", null), ("notes/todo.txt", "write the tests"), ("hello.txt", "hello, archive") };

    /// <summary>
    /// Writes the items with the handler's IOutArchive into a managed stream; returns its bytes.
    /// </summary>
    private static byte[] Write(IOutArchive outArchive, uint numItems, UpdateCallback callback)
    {
        var output = Keep(new OutStream(new MemoryStream()));
        Assert.Equal(HRESULT.S_OK, outArchive.UpdateItems(output.ToIntPtr<ISequentialOutStream>(), numItems, Keep(callback).ToIntPtr<IArchiveUpdateCallback>()));
        return ((MemoryStream)output.Stream).ToArray();
    }

    /// <summary>
    /// Sets the union's raw value whatever the tag, so VT_UI4 and VT_BOOL values go through the
    /// same field.
    /// </summary>
    private static M2U_PROPVARIANT Value(VARTYPE vt, ulong value) => new M2U_PROPVARIANT { vt = vt, unionMember = value };

    [Theory]
    [InlineData("7z", NFileTimeType.kWindows)]
    [InlineData("zip", NFileTimeType.kWindows)]
    [InlineData("tar", NFileTimeType.kUnix)]
    public void Create(string handler, NFileTimeType timeType)
    {
        var outArchive = Engine.Create<IOutArchive>(handler);
        // Each handler must report its time type: Windows times for 7z and zip, Unix times for
        // tar.
        Assert.Equal(HRESULT.S_OK, outArchive.GetFileTimeType(out uint type));
        Assert.Equal(timeType, (NFileTimeType)type);
        var callback = new UpdateCallback(0, null, Items);

        byte[] written = Write(outArchive, (uint)Items.Length, callback);
        Assert.NotEmpty(callback.Results);
        Assert.All(callback.Results, result => Assert.Equal(0, result));
        Assert.True(callback.ProgressCalls > 0);

        var archive = Open(handler, written);
        string[] paths = Paths(archive);
        // Paths are sorted ordinally, so the check does not depend on the order in which the
        // handler stores items.
        Assert.Equal(new[] { "hello.txt", "notes", "notes/todo.txt" }, paths.Order(StringComparer.Ordinal));
        archive.GetProperty((uint)Array.IndexOf(paths, "notes"), Engine.kpidIsDir, out var isDir);
        Assert.Equal(-1, isDir.boolVal);
        var items = TestArchives.Extract(archive, null).Items;
        Assert.Equal("write the tests", Encoding.UTF8.GetString(items[(uint)Array.IndexOf(paths, "notes/todo.txt")].ToArray()));
        Assert.Equal("hello, archive", Encoding.UTF8.GetString(items[(uint)Array.IndexOf(paths, "hello.txt")].ToArray()));
    }

    [Fact]
    public void Update()
    {
        var archive = Open("7z", Sample("sample.7z"));
        // The sample's item count becomes keptItems, so the one new item takes index oldItems.
        archive.GetNumberOfItems(out uint oldItems);

        // IOutArchive is queried from the opened archive itself, so the kept indices refer to the
        // archive it read.
        byte[] updated = Write(Query<IOutArchive>(archive), oldItems + 1, new UpdateCallback(oldItems, null, ("added.txt", "one more")));

        var reopened = Open("7z", updated);
        string[] paths = Paths(reopened);
        Assert.Equal(new[] { "added.txt", "data.txt", "docs", "docs/guide.txt", "readme.txt" }, paths.Order(StringComparer.Ordinal));
        var items = TestArchives.Extract(reopened, null).Items;
        Assert.Equal("one more", Encoding.UTF8.GetString(items[(uint)Array.IndexOf(paths, "added.txt")].ToArray()));
        Assert.Equal("a short guide", Encoding.UTF8.GetString(items[(uint)Array.IndexOf(paths, "docs/guide.txt")].ToArray()));
    }

    [Fact]
    public void Settings()
    {
        string text = string.Concat(Enumerable.Repeat("the same words again and again, ", 1000));
        int SizeAtLevel(uint level)
        {
            var outArchive = Engine.Create<IOutArchive>("7z");
            // Sets the level "x" and "mt" to two threads by name, both as VT_UI4 values.
            Assert.Equal(HRESULT.S_OK, Query<ISetProperties>(outArchive).SetProperties(new[] { "x", "mt" }, new[] { Value(VARTYPE.VT_UI4, level), Value(VARTYPE.VT_UI4, 2) }, 2));
            return Write(outArchive, 1, new UpdateCallback(0, null, ("words.txt", text))).Length;
        }

        // At level 0 the archive must exceed the text's length, while level 9 must bring it under
        // a twentieth of that length.
        Assert.True(SizeAtLevel(0) > text.Length);
        Assert.True(SizeAtLevel(9) < text.Length / 20);
        // An unknown option name is rejected with E_INVALIDARG.
        Assert.Equal(HRESULT.E_INVALIDARG, Query<ISetProperties>(Engine.Create<IOutArchive>("7z")).SetProperties(new[] { "nonsense" }, new[] { Value(VARTYPE.VT_UI4, 1) }, 1));
    }

    [Fact]
    public void Encryption()
    {
        var outArchive = Engine.Create<IOutArchive>("7z");
        // 0xFFFF is the 16-bit boolean's true value. The callback then answers
        // ICryptoGetTextPassword2 with "Secret".
        Assert.Equal(HRESULT.S_OK, Query<ISetProperties>(outArchive).SetProperties(new[] { "he" }, new[] { Value(VARTYPE.VT_BOOL, 0xFFFF) }, 1));
        byte[] encrypted = Write(outArchive, (uint)Items.Length, new UpdateCallback(0, "Secret", Items));

        // Opening and extracting both use the same password.
        var archive = Open("7z", encrypted, password: "Secret");
        string[] paths = Paths(archive);
        Assert.Contains("notes/todo.txt", paths);
        var extracted = TestArchives.Extract(archive, null, password: "Secret");
        Assert.Equal("hello, archive", Encoding.UTF8.GetString(extracted.Items[(uint)Array.IndexOf(paths, "hello.txt")].ToArray()));

        // An open callback answering "Wrong" must make Open return something other than S_OK.
        var wrong = Keep(new OpenCallback("encrypted.7z", name => null, "Wrong"));
        Assert.NotEqual(HRESULT.S_OK, Engine.Create<IInArchive>("7z").Open(Keep(new InStream(encrypted)).ToIntPtr<IInStream>(), IntPtr.Zero, wrong.ToIntPtr<IArchiveOpenCallback>()));
    }
}
