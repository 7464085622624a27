using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// This interface is used to pass to an archive handler the list of available compression CODECs.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400610000")]
public interface ISetCompressCodecsInfo : IUnknown
{
    /// <summary>
    /// Method to pass to an archive handler for the list of available compressing CODECs (Coders/Decoders).
    /// </summary>
    /// <param name="compressCodecsInfo">[In Only] The pointer of <see cref="ICompressCodecsInfo"/> interface</param>
    /// <remarks>The calling method should be GC.KeepAlive(...) to make sure the codec won't be garbage collected. </remarks>
    [PreserveSig]
    HRESULT SetCompressCodecsInfo(IntPtr compressCodecsInfo);
}

/// <summary>
/// [Native Delegate] This interface is used to pass to an archive handler the list of available compression CODECs. 
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ISetCompressCodecsInfo_SetCompressCodecsInfo(IntPtr setCompressCodecsInfo, IntPtr compressCodecsInfo);
