/*
 * Runs the engine's real handlers on archives made by TestArchives. It checks item listings and
 * properties, extraction of all items, a subset of items and test mode, damaged and
 * password-protected data, handler-specific interfaces, split volumes, and the ListAndExtract
 * example run as a separate dotnet process. Item indexes are always looked up by path, because
 * each handler lists items in its own order.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using P7ZipSharp.Example;
using Xunit;
using static P7ZipSharp.Tests.TestArchives;

namespace P7ZipSharp.Tests;

public class ReadAndExtractTests
{
    /// <summary>
    /// Property IDs read here that Engine does not provide under a name.
    /// </summary>
    private const uint kpidMTime = 12, kpidPhySize = 44;

    [Theory]
    [InlineData("7z", "sample.7z")]
    [InlineData("zip", "sample.zip")]
    public void OpenAndList(string handler, string name)
    {
        byte[] data = Sample(name);
        var archive = Open(handler, data);

        string[] paths = Paths(archive);
        // Sorted with ordinal comparison, because the handler's own order of items can differ
        // between formats.
        Assert.Equal(new[] { "data.txt", "docs", "docs/guide.txt", "readme.txt" }, paths.OrderBy(p => p, StringComparer.Ordinal));
        uint guide = (uint)Array.IndexOf(paths, "docs/guide.txt");
        archive.GetProperty(guide, Engine.kpidSize, out var size);
        Assert.Equal(VARTYPE.VT_UI8, size.vt);
        Assert.Equal(13ul, size.uhVal.QuadPart);
        archive.GetProperty(guide, Engine.kpidIsDir, out var isDir);
        Assert.Equal(VARTYPE.VT_BOOL, isDir.vt);
        Assert.Equal(0, isDir.boolVal);
        archive.GetProperty((uint)Array.IndexOf(paths, "docs"), Engine.kpidIsDir, out isDir);
        // A true VT_BOOL is -1, and a false one is 0.
        Assert.Equal(-1, isDir.boolVal);
        archive.GetProperty(guide, kpidMTime, out var mTime);
        Assert.Equal(VARTYPE.VT_FILETIME, mTime.vt);
        // The FILETIME halves combine into one 64-bit count of 100-nanosecond ticks. The range
        // assumes the sample's files were written within the last hour.
        long ticks = ((long)mTime.filetime.dwHighDateTime << 32) | mTime.filetime.dwLowDateTime;
        Assert.InRange(DateTime.FromFileTimeUtc(ticks), DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddMinutes(1));

        Assert.Equal(HRESULT.S_OK, archive.GetNumberOfProperties(out uint numProps));
        // Select is lazy, so each Assert.Contains below calls GetPropertyInfo again for every
        // index.
        var propIDs = Enumerable.Range(0, (int)numProps).Select(i =>
        {
            Assert.Equal(HRESULT.S_OK, archive.GetPropertyInfo((uint)i, out _, out uint propID, out _));
            return propID;
        });
        Assert.Contains(Engine.kpidPath, propIDs);
        Assert.Contains(Engine.kpidSize, propIDs);

        // Each archive property listed reads; the physical size, listed or not, is the data's length.
        Assert.Equal(HRESULT.S_OK, archive.GetNumberOfArchiveProperties(out uint numArchiveProps));
        Assert.True(numArchiveProps > 0);
        for (uint i = 0; i < numArchiveProps; i++)
        {
            Assert.Equal(HRESULT.S_OK, archive.GetArchivePropertyInfo(i, out _, out uint propID, out _));
            Assert.Equal(HRESULT.S_OK, archive.GetArchiveProperty(propID, out _));
        }
        Assert.Equal(HRESULT.S_OK, archive.GetArchiveProperty(kpidPhySize, out var phySize));
        Assert.Equal((ulong)data.Length, phySize.uhVal.QuadPart);
        Assert.Equal(HRESULT.S_OK, archive.Close());
        // After Close the archive still answers, with zero items.
        Assert.Equal(HRESULT.S_OK, archive.GetNumberOfItems(out uint afterClose));
        Assert.Equal(0u, afterClose);
    }

    [Fact]
    public void Extract()
    {
        var archive = Open("7z", Sample("sample.7z"));
        string[] paths = Paths(archive);
        uint guide = (uint)Array.IndexOf(paths, "docs/guide.txt"), readme = (uint)Array.IndexOf(paths, "readme.txt");

        // Passing null extracts every item, and Items is keyed by item index. A result of 0 for
        // each of the 4 items means success.
        var all = TestArchives.Extract(archive, null);
        Assert.Equal("a short guide", Encoding.UTF8.GetString(all.Items[guide].ToArray()));
        Assert.Equal(new string('x', 1000), Encoding.UTF8.GetString(all.Items[(uint)Array.IndexOf(paths, "data.txt")].ToArray()));
        Assert.Equal(4, all.Callback.Results.Count);
        Assert.All(all.Callback.Results.Values, result => Assert.Equal(0, result));

        // Only the requested indexes come back.
        var subset = TestArchives.Extract(archive, new[] { guide, readme });
        Assert.Equal(new[] { guide, readme }, subset.Items.Keys.Order());
        Assert.Equal("read me first", Encoding.UTF8.GetString(subset.Items[readme].ToArray()));

        // With testMode 1 the items are decoded but nothing is written, yet each item still gets a
        // result.
        var test = TestArchives.Extract(archive, null, testMode: 1);
        Assert.Empty(test.Items);
        Assert.Equal(4, test.Callback.Results.Count);
        Assert.All(test.Callback.Results.Values, result => Assert.Equal(0, result));
    }

    [Fact]
    public void ExtractOfADamagedArchiveReportsTheItemsError()
    {
        byte[] data = Pack("stored.7z", "-mx0", ("only.txt", "these bytes are stored as they are"));
        // -mx0 stores the data as it is. The 7z start header is 32 bytes, so byte 35 falls inside
        // the stored file bytes.
        data[32 + 3] ^= 0xFF;
        var damaged = TestArchives.Extract(Open("7z", data), null);

        const int kDataError = 2, kCRCError = 3;
        // Either a data error or a CRC error counts as reporting the damage.
        Assert.Contains(damaged.Callback.Results[0], new[] { kDataError, kCRCError });
    }

    [Fact]
    public void Passwords()
    {
        // Names and data encrypted: opening needs the password from the open callback.
        var archive = Open("7z", Sample("hidden.7z", "-pSecret -mhe=on"), password: "Secret");
        uint guide = (uint)Array.IndexOf(Paths(archive), "docs/guide.txt");
        var extracted = TestArchives.Extract(archive, null, password: "Secret");
        Assert.Equal("a short guide", Encoding.UTF8.GetString(extracted.Items[guide].ToArray()));
        Assert.All(extracted.Callback.Results.Values, result => Assert.Equal(0, result));

        var wrongHeaders = Engine.Create<IInArchive>("7z");
        // This callback offers no other volumes and gives the wrong password, so the encrypted
        // headers cannot be read.
        var wrongOpen = Keep(new OpenCallback("hidden.7z", name => null, "Wrong"));
        Assert.NotEqual(HRESULT.S_OK, wrongHeaders.Open(Keep(new InStream(Sample("hidden.7z", "-pSecret -mhe=on"))).ToIntPtr<IInStream>(), IntPtr.Zero, wrongOpen.ToIntPtr<IArchiveOpenCallback>()));

        // Data alone encrypted: the names list, and a wrong password fails each file's data.
        var dataOnly = Open("7z", Sample("data.7z", "-pSecret"));
        var wrong = TestArchives.Extract(dataOnly, null, password: "Wrong");
        const int kDataError = 2, kWrongPassword = 9;
        // Either code counts as a failure of the file's data.
        Assert.Contains(wrong.Callback.Results[(uint)Array.IndexOf(Paths(dataOnly), "docs/guide.txt")], new[] { kDataError, kWrongPassword });
    }

    [Fact]
    public void HandlerInterfaces()
    {
        // IArchiveGetRawProps: in a wim archive an item in a folder has that folder as its parent.
        var wim = Open("wim", Sample("sample.wim"));
        string[] paths = Paths(wim);
        var rawProps = Query<IArchiveGetRawProps>(wim);
        Assert.Equal(HRESULT.S_OK, rawProps.GetParent((uint)Array.IndexOf(paths, "docs/guide.txt"), out uint parent, out uint parentType));
        Assert.Equal((uint)Array.IndexOf(paths, "docs"), parent);
        Assert.Equal((uint)NParentType.kDir, parentType);
        rawProps.GetParent((uint)Array.IndexOf(paths, "readme.txt"), out parent, out _);
        // A top-level item has no parent and answers uint.MaxValue.
        Assert.Equal(uint.MaxValue, parent);
        Assert.Equal(HRESULT.S_OK, rawProps.GetNumRawProps(out uint numRawProps));
        Assert.True(numRawProps > 0);
        for (uint i = 0; i < numRawProps; i++)
        {
            Assert.Equal(HRESULT.S_OK, rawProps.GetRawPropInfo(i, out _, out uint propID));
            // Each listed raw property reads without error for item 0.
            Assert.Equal(HRESULT.S_OK, rawProps.GetRawProp(0, propID, out _, out _, out _));
        }

        // IArchiveGetRootProps and IArchiveKeepModeForNextOpen: the root of a wim is a folder.
        var rootProps = Query<IArchiveGetRootProps>(wim);
        Assert.Equal(HRESULT.S_OK, rootProps.GetRootProp(Engine.kpidIsDir, out var rootIsDir));
        Assert.Equal(VARTYPE.VT_BOOL, rootIsDir.vt);
        Assert.Equal(-1, rootIsDir.boolVal);
        Assert.Equal(HRESULT.S_OK, rootProps.GetRootRawProp(Engine.kpidIsDir, out _, out uint rootDataSize, out _));
        Assert.Equal(0u, rootDataSize);
        // A separate, unopened wim handler accepts KeepModeForNextOpen.
        Assert.Equal(HRESULT.S_OK, Query<IArchiveKeepModeForNextOpen>(Engine.Create<IInArchive>("wim")).KeepModeForNextOpen());

        // IArchiveOpenSeq: a tar read from a stream that cannot seek, then extracted.
        byte[] tarData = Sample("sample.tar");
        var tar = Engine.Create<IInArchive>("tar");
        // SequentialStream gives only sequential reads, so the tar is opened through OpenSeq
        // instead of Open.
        Assert.Equal(HRESULT.S_OK, Query<IArchiveOpenSeq>(tar).OpenSeq(Keep(new SequentialStream(tarData)).ToIntPtr<ISequentialInStream>()));
        var fromSequence = TestArchives.Extract(tar, null);
        Assert.Contains(fromSequence.Items.Values, item => Encoding.UTF8.GetString(item.ToArray()) == "a short guide");

        // IInArchiveGetStream: one tar item read through the engine's own stream.
        var seekableTar = Open("tar", tarData);
        var itemStream = Query<IInArchiveGetStream>(seekableTar);
        Assert.Equal(HRESULT.S_OK, itemStream.GetStream((uint)Array.IndexOf(Paths(seekableTar), "readme.txt"), out IntPtr streamPtr));
        // 100 bytes is more than the item's 13, so one Read returns the whole item.
        var buffer = Marshal.AllocHGlobal(100);
        Assert.Equal(HRESULT.S_OK, streamPtr.ToInterface<ISequentialInStream>().Read(buffer, 100, out uint read));
        Assert.Equal("read me first", Marshal.PtrToStringUTF8(buffer, (int)read));
        Marshal.FreeHGlobal(buffer);

        // IArchiveAllowTail: the ELF handler opens an ELF file of this machine.
        var elf = Engine.Create<IInArchive>("ELF");
        // AllowTail is set before Open is called.
        Assert.Equal(HRESULT.S_OK, Query<IArchiveAllowTail>(elf).AllowTail(1));
        // /bin/true is an ELF file on this machine, and it is opened with no open callback.
        Assert.Equal(HRESULT.S_OK, elf.Open(Keep(new InStream(File.ReadAllBytes("/bin/true"))).ToIntPtr<IInStream>(), IntPtr.Zero, IntPtr.Zero));
        Assert.Contains(".text", Paths(elf));
    }

    [Fact]
    public void Volumes()
    {
        byte[] whole = new byte[3000];
        // A fixed seed makes the bytes the same on every run. The first 1000 bytes become data.001
        // and the remaining 2000 become data.002.
        new Random(7).NextBytes(whole);
        var secondVolume = new MemoryStream(whole[1000..]);
        // The callback answers only for data.002, which is the second volume.
        var openCallback = new OpenCallback("data.001", name => name == "data.002" ? secondVolume : null);

        // The Split handler joins the two volumes into one item named "data", whose extracted
        // bytes must equal all 3000 bytes.
        var split = Open("Split", whole[..1000], openCallback: openCallback);
        Assert.Equal(HRESULT.S_OK, split.GetNumberOfItems(out uint count));
        Assert.Equal(1u, count);
        Assert.Equal("data", Paths(split)[0]);
        Assert.Equal(whole, TestArchives.Extract(split, null).Items[0].ToArray());
    }

    [Fact]
    public void TheExampleListsAndExtracts()
    {
        string dir = Directory.CreateTempSubdirectory("example").FullName;
        File.WriteAllBytes(Path.Combine(dir, "sample.7z"), Sample("sample.7z"));
        // Text that is not an archive, so the example must fail on it.
        File.WriteAllText(Path.Combine(dir, "notes.7z"), "no archive");

        // Exit code 0 is expected. The listing shows each path with a tab and then its size, or
        // "folder".
        string listing = RunExample(dir, "sample.7z out", 0);
        Assert.Contains("docs/guide.txt\t13", listing);
        Assert.Contains("docs\tfolder", listing);
        Assert.Equal("a short guide", File.ReadAllText(Path.Combine(dir, "out", "docs", "guide.txt")));
        Assert.Equal(new string('x', 1000), File.ReadAllText(Path.Combine(dir, "out", "data.txt")));
        // Exit code 1 is expected, with a message that the file is not an archive.
        Assert.Contains("no archive that the engine can open", RunExample(dir, "notes.7z out", 1));
    }

    private static string RunExample(string dir, string arguments, int exitCode)
    {
        // Runs the example program through dotnet from the test output folder, with dir as its
        // working directory, and checks its exit code.
        return Run("dotnet", dir, Path.Combine(AppContext.BaseDirectory, "ListAndExtract.dll") + " " + arguments, exitCode);
    }
}
