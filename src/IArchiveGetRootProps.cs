using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Gives the properties of an archive's root folder.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600710000")]
public interface IArchiveGetRootProps : IUnknown
{
    /// <summary>
    /// A property of the root, as a variant.
    /// </summary>
    HRESULT GetRootProp(UInt32 propID, out U2M_PROPVARIANT value);

    /// <summary>
    /// A raw property of the root; data and dataSize describe memory owned by the handler.
    /// </summary>
    HRESULT GetRootRawProp(UInt32 propID, out IntPtr data, out UInt32 dataSize, out UInt32 propType);
}

/// <summary>
/// Native delegate for GetRootProp that fills the managed-to-unmanaged variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveGetRootProps_GetRootProp_M2U(IntPtr archiveGetRootProps, UInt32 propID, out M2U_PROPVARIANT value);

/// <summary>
/// Native delegate for GetRootProp that reads the unmanaged-to-managed variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveGetRootProps_GetRootProp_U2M(IntPtr archiveGetRootProps, UInt32 propID, out U2M_PROPVARIANT value);

/// <summary>
/// Native delegate for GetRootRawProp; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveGetRootProps_GetRootRawProp(IntPtr archiveGetRootProps, UInt32 propID, out IntPtr data, out UInt32 dataSize, out UInt32 propType);
