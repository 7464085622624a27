/*
 * Checks that the 7z handler opens a packed three-file archive and counts three items, and that it
 * answers S_FALSE for 64 zero bytes.
 */
using System;
using P7ZipSharp.Example;
using Xunit;

namespace P7ZipSharp.Tests;

public class SmokeTests
{
    [Fact]
    public void OpenCountsTheItemsOfA7zArchive()
    {
        var archive = Engine.Create<IInArchive>("7z");
        byte[] data = TestArchives.Pack("three.7z", "", ("a.txt", "alpha"), ("b.txt", "beta"), ("c.txt", "gamma"));
        var stream = new InStream(data);

        Assert.Equal(HRESULT.S_OK, archive.Open(stream.ToIntPtr<IInStream>(), IntPtr.Zero, IntPtr.Zero));
        Assert.Equal(HRESULT.S_OK, archive.GetNumberOfItems(out uint count));
        Assert.Equal(3u, count);

        var notAnArchive = new InStream(new byte[64]);
        Assert.Equal(HRESULT.S_FALSE, Engine.Create<IInArchive>("7z").Open(notAnArchive.ToIntPtr<IInStream>(), IntPtr.Zero, IntPtr.Zero));
        // The engine got only IntPtrs, which keep neither stream reachable, so both are kept alive
        // until here.
        GC.KeepAlive(stream);
        GC.KeepAlive(notAnArchive);
    }
}
