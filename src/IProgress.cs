/*
 * Progress reporting in which the total is passed as a 64-bit value while the completed amount
 * arrives as a pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000000050000")]
public interface IProgress : IUnknown
{
    HRESULT SetTotal(UInt64 total);

    /// <summary>
    /// An 64-bits value that indicates the progress until now.
    /// </summary>
    HRESULT SetCompleted(IntPtr completeValue);
}

/// <summary>
/// completeValue is an address, so the 64-bit count is read from native memory.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IProgress_SetCompleted(IntPtr progress, IntPtr completeValue);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IProgress_SetTotal(IntPtr progress, UInt64 total);
