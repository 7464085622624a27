using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// A coder with one input and one output stream, such as an LZMA encoder or decoder.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400050000")]
public interface ICompressCoder : IUnknown
{
    /// <summary>
    /// The streams are addresses of an ISequentialInStream and an ISequentialOutStream; inSize and
    /// outSize are addresses of 64-bit sizes or null; progress is an ICompressProgressInfo or null.
    /// </summary>
    HRESULT Code(IntPtr inStream, IntPtr outStream, IntPtr inSize, IntPtr outSize, IntPtr progress);
}

/// <summary>
/// Native delegate for Code; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressCoder_Code(IntPtr compressCoder, IntPtr inStream, IntPtr outStream, IntPtr inSize, IntPtr outSize, IntPtr progress);
