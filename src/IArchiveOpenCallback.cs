using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Callback through which an archive handler reports the progress of opening an archive.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600100000")]
public interface IArchiveOpenCallback : IUnknown
{
    /// <summary>
    /// files and bytes are addresses of 64-bit totals; either may be null.
    /// </summary>
    HRESULT SetTotal(IntPtr files, IntPtr bytes);

    /// <summary>
    /// files and bytes are addresses of 64-bit counts done so far; either may be null.
    /// </summary>
    HRESULT SetCompleted(IntPtr files, IntPtr bytes);
}

/// <summary>
/// Native delegate for SetTotal; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveOpenCallback_SetTotal(IntPtr archiveOpenCallback, IntPtr files, IntPtr bytes);

/// <summary>
/// Native delegate for SetCompleted; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveOpenCallback_SetCompleted(IntPtr archiveOpenCallback, IntPtr files, IntPtr bytes);
