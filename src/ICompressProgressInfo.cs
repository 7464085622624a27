using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Callback through which a coder reports how many bytes it has read and written.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400040000")]
public interface ICompressProgressInfo : IUnknown
{
    /// <summary>
    /// inSize and outSize are addresses of 64-bit counts; either may be null.
    /// </summary>
    HRESULT SetRatioInfo(IntPtr inSize, IntPtr outSize);
}

/// <summary>
/// Native delegate for SetRatioInfo; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressProgressInfo_SetRatioInfo(IntPtr compressProgressInfo, IntPtr inSize, IntPtr outSize);
