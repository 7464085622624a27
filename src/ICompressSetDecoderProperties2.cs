using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Gives a decoder the properties block that the encoder wrote.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400220000")]
public interface ICompressSetDecoderProperties2 : IUnknown
{
    /// <summary>
    /// data is the address of size bytes.
    /// </summary>
    HRESULT SetDecoderProperties2(IntPtr data, UInt32 size);
}

/// <summary>
/// Native delegate for SetDecoderProperties2; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetDecoderProperties2_SetDecoderProperties2(IntPtr compressSetDecoderProperties2, IntPtr data, UInt32 size);
