using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// A coder with several input or output streams, such as BCJ2.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400180000")]
public interface ICompressCoder2 : IUnknown
{
    /// <summary>
    /// Each array holds stream or size addresses, numInStreams or numOutStreams of them; a size
    /// address may be null.
    /// </summary>
    HRESULT Code(IntPtr[] inStreams, IntPtr[] inSizes, UInt32 numInStreams, IntPtr[] outStreams, IntPtr[] outSizes, UInt32 numOutStreams, IntPtr progress);
}

/// <summary>
/// Native delegate for Code; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressCoder2_Code(IntPtr compressCoder2,
    [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] IntPtr[] inStreams,
    [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] IntPtr[] inSizes,
    UInt32 numInStreams,
    [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6)] IntPtr[] outStreams,
    [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6)] IntPtr[] outSizes,
    UInt32 numOutStreams,
    IntPtr progress);
