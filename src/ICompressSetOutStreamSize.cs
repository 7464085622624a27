using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// This interface is used to set output stream to an encoder before coding.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400340000")]
public interface ICompressSetOutStreamSize : IUnknown
{
    /// <summary>
    /// Method to set the output stream object with which the encoder will use.
    /// </summary>
    /// <param name="outSize">[In - Read Only] The address of the 64-bits unsigned integer specifies a size of output stream object.</param>
    /// <returns>
    /// Generally, this method should return HResults.S_OK.
    /// However, if the compression encoder can not handle unexpected output stream size data, the method should return HResults.E_NOTIMPL. 
    /// </returns>
    [PreserveSig]
    HRESULT SetOutStreamSize(ref UInt64 outSize);
}

/// <summary>
/// [Native Delegates] This interface is used to set output stream to an encoder before coding.
/// </summary>
/// <param name="compressSetOutStreamSize">The address of the interface.</param>
/// <param name="outSize">[In - Read Only] The address of the 64-bits unsigned integer specifies a size of output stream object.</param>
/// <returns>If success returns S_OK.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetOutStreamSize_SetOutStream(IntPtr compressSetOutStreamSize, ref UInt64 outSize);
