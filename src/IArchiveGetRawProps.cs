using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Gives an item's parent and its raw (binary) properties.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600700000")]
public interface IArchiveGetRawProps : IUnknown
{
    /// <summary>
    /// parent receives the parent's index, or 0xFFFFFFFF for none; parentType takes NParentType
    /// values.
    /// </summary>
    HRESULT GetParent(UInt32 index, out UInt32 parent, out UInt32 parentType);

    /// <summary>
    /// data and dataSize describe memory owned by the handler; propType is a PROP_DATA_TYPE value.
    /// </summary>
    HRESULT GetRawProp(UInt32 index, UInt32 propID, out IntPtr data, out UInt32 dataSize, out UInt32 propType);

    /// <summary>
    /// The number of raw properties that GetRawPropInfo can enumerate.
    /// </summary>
    HRESULT GetNumRawProps(out UInt32 numProps);

    /// <summary>
    /// name receives a BSTR address, which may be null.
    /// </summary>
    HRESULT GetRawPropInfo(UInt32 index, out IntPtr name, out UInt32 propID);
}

/// <summary>
/// Native delegate for GetParent; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveGetRawProps_GetParent(IntPtr archiveGetRawProps, UInt32 index, out UInt32 parent, out UInt32 parentType);

/// <summary>
/// Native delegate for GetRawProp; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveGetRawProps_GetRawProp(IntPtr archiveGetRawProps, UInt32 index, UInt32 propID, out IntPtr data, out UInt32 dataSize, out UInt32 propType);

/// <summary>
/// Native delegate for GetNumRawProps; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveGetRawProps_GetNumRawProps(IntPtr archiveGetRawProps, out UInt32 numProps);

/// <summary>
/// Native delegate for GetRawPropInfo; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveGetRawProps_GetRawPropInfo(IntPtr archiveGetRawProps, UInt32 index, out IntPtr name, out UInt32 propID);
