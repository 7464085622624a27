using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Methods to get a stream of an archive item.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600400000")]
public interface IInArchiveGetStream : IUnknown
{
    /// <summary>
    /// Method to get the stream of the given archive item.
    /// </summary>
    /// <param name="index">[In Only] Zero-based index of the archive item</param>
    /// <param name="stream">[Out Only] The address of the stream object.</param>
    HRESULT GetStream(UInt32 index, out IntPtr stream);
}

/// <summary>
/// [Native Delegate] Method to get the stream of the given archive item.
/// </summary>
/// <param name="inArchiveGetStream">The address of the interface.</param>
/// <param name="index">[In Only] Zero-based index of the archive item</param>
/// <param name="stream">[Out Only] The address of the stream object.</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchiveGetStream_GetStream(IntPtr inArchiveGetStream, UInt32 index, out IntPtr stream);
