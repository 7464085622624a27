/*
 * Tests the library's small helpers: the MidAlloc and MidFree allocator pair, large-page setup
 * driven by the HUGETLB_PATH environment variable, the DisposableObject disposal pattern, and the
 * Linux native library loader. Each test stands alone, and the environment test sets the variable
 * through libc.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using P7ZipSharp.Example;
using P7ZipSharp.Native.Specific.Linux;
using Xunit;

namespace P7ZipSharp.Tests;

public class HelperTests
{
    /// <summary>
    /// Counts each cleanup call, so a test can check that each kind of cleanup runs exactly once.
    /// </summary>
    private class Resource : DisposableObject
    {
        public int Managed, Native;

        protected override void CleanUpManagedResources() => Managed++;

        protected override void CleanUpNativeResources() => Native++;
    }

    // The C environment, which the library reads through Mono.Unix.Native.Stdlib.getenv.
    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    [DllImport("libc")]
    private static extern int unsetenv(string name);

    [Fact]
    public void AllocMidAllocAndMidFree()
    {
        // A zero-byte request gives IntPtr.Zero, and MidFree accepts that zero pointer.
        Assert.Equal(IntPtr.Zero, Alloc.MidAlloc(0));
        Alloc.MidFree(IntPtr.Zero);

        // 3u << 30 is 3 GiB, more than int.MaxValue. Writing its last byte, at offset 3221225471,
        // checks that the end of the block can be written.
        IntPtr large = Alloc.MidAlloc(3u << 30);
        Assert.NotEqual(IntPtr.Zero, large);
        Marshal.WriteByte(large + unchecked((nint)((3L << 30) - 1)), 7);
        Alloc.MidFree(large);
    }

    [Fact]
    public void AllocSetLargePageSize()
    {
        // With the variable unset, no path is kept and the large page size stays 0.
        unsetenv("HUGETLB_PATH");
        Alloc.SetLargePageSize();
        Assert.Null(Alloc.g_HugetlbPath);
        Assert.Equal(0, Alloc.g_LargePageSize);

        // An ordinary folder: its path is kept, but its transfer size is no larger page.
        setenv("HUGETLB_PATH", "/tmp", 1);
        Alloc.SetLargePageSize();
        // The variable is removed before the asserts, so a failing assert cannot leave it set for
        // other tests.
        unsetenv("HUGETLB_PATH");
        Assert.Equal("/tmp", Alloc.g_HugetlbPath);
        Assert.Equal(0, Alloc.g_LargePageSize);
    }

    [Fact]
    public void DisposableObjectDispose()
    {
        var resource = new Resource();
        var events = new List<bool>();
        resource.Disposed += (sender, e) => events.Add(e.Disposing);
        resource.VerifyNotDisposed();

        // The second Dispose must change nothing: both counts stay at 1, and only one event, with
        // Disposing true, is raised.
        resource.Dispose();
        resource.Dispose();

        Assert.Equal((1, 1), (resource.Managed, resource.Native));
        Assert.Equal(new[] { true }, events);
        Assert.True(resource.IsDisposed);
        Assert.Throws<ObjectDisposedException>(resource.VerifyNotDisposed);
    }

    [Fact]
    public void LinuxNativeLibraryCall()
    {
        var call = new LinuxNativeLibraryCall();
        // A second handle to the engine, so that the tests' own stays loaded.
        Assert.True(call.FreeLibrary(NativeLibrary.Load(Environment.GetEnvironmentVariable("P7ZIP_LIBRARY"))));
        // This engine call after FreeLibrary shows that the tests' own handle still works.
        Engine.NumberOfFormats();

        // The pattern accepts a prefix, name and extension followed by a version suffix, and the
        // bare "7z" name. It rejects a ".dll" name.
        Assert.Matches(call.ImageNameRegExp, call.DefaultPrefix + "c" + call.DefaultExtension + ".6");
        Assert.Matches(call.ImageNameRegExp, "7z" + call.DefaultExtension);
        Assert.DoesNotMatch(call.ImageNameRegExp, "7z.dll");
    }
}
