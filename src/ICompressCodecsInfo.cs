using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Lists codecs and creates their coders, for a handler that takes external codecs.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400600000")]
public interface ICompressCodecsInfo : IUnknown
{
    HRESULT GetNumMethods(out UInt32 numMethods);

    /// <summary>
    /// propID takes NMethodPropID values.
    /// </summary>
    HRESULT GetProperty(UInt32 index, UInt32 propID, out U2M_PROPVARIANT value);

    /// <summary>
    /// coder receives the address of the decoder's interface iid.
    /// </summary>
    HRESULT CreateDecoder(UInt32 index, ref Guid iid, out IntPtr coder);

    /// <summary>
    /// coder receives the address of the encoder's interface iid.
    /// </summary>
    HRESULT CreateEncoder(UInt32 index, ref Guid iid, out IntPtr coder);
}

/// <summary>
/// Native delegate for GetNumMethods; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressCodecsInfo_GetNumMethods(IntPtr compressCodecsInfo, out UInt32 numMethods);

/// <summary>
/// Native delegate for GetProperty that fills the managed-to-unmanaged variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressCodecsInfo_GetProperty_M2U(IntPtr compressCodecsInfo, UInt32 index, UInt32 propID, out M2U_PROPVARIANT value);

/// <summary>
/// Native delegate for CreateDecoder; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressCodecsInfo_CreateDecoder(IntPtr compressCodecsInfo, UInt32 index, ref Guid iid, out IntPtr coder);

/// <summary>
/// Native delegate for CreateEncoder; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressCodecsInfo_CreateEncoder(IntPtr compressCodecsInfo, UInt32 index, ref Guid iid, out IntPtr coder);
