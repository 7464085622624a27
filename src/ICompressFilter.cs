using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// A filter that transforms a buffer in place, such as Delta or BCJ.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400400000")]
public interface ICompressFilter : IUnknown
{
    HRESULT Init();

    /// <summary>
    /// Filters size bytes at data in place and returns how many bytes were processed.
    /// </summary>
    UInt32 Filter(IntPtr data, UInt32 size);
}

/// <summary>
/// Native delegate for Init; the only argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressFilter_Init(IntPtr compressFilter);

/// <summary>
/// Native delegate for Filter; it returns a byte count, not an HRESULT.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate UInt32 ICompressFilter_Filter(IntPtr compressFilter, IntPtr data, UInt32 size);
