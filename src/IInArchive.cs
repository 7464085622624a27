using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Interface to archive input manager
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600600000")]
public interface IInArchive : IUnknown
{
    /// <summary>
    /// Method to get the specified archive open
    /// </summary>   
    /// <param name="stream">[In Only] Seek and Read interface for archive</param>
    /// <param name="maxCheckStartPosition">[In Only] 
    /// <code>0 == maxCheckStartPosition</code> is expected only open at a start position
    /// Check changed offset position is allowed.</param>
    /// <param name="openCallback">[In Only] Can be IntPtr.Zero if you don"t need it</param>
    [PreserveSig]
    HRESULT Open(IntPtr stream, IntPtr maxCheckStartPosition, IntPtr openCallback);

    /// <summary>
    /// Method To close a opened file
    /// </summary>
    [PreserveSig]
    HRESULT Close();
    /// <summary>
    /// Method To get the number of archive items
    /// </summary>
    /// <param name="numItems">To receive the number of items.</param>
    [PreserveSig]
    HRESULT GetNumberOfItems(out UInt32 numItems);
    /// <summary>
    /// Method To get an archive item properties
    /// </summary>
    /// <param name="index">[In Only] Zero-based index of the archive item</param>
    /// <param name="propID">[In Only] Property ID - see PropID enumerator</param>
    /// <param name="value">[Out Only] Value of property</param>
    [PreserveSig]
    HRESULT GetProperty(UInt32 index, UInt32 propID, out U2M_PROPVARIANT value);
    /// <summary>
    /// Method To extract some archive items from archive file
    /// </summary>
    /// <param name="indices">[In Only] A pointer to an array of indices in increasing order, can be IntPtr.Zero
    /// to extract all items from archive file</param>
    /// <param name="numItems">[In Only] The number of indices in the "indices" array.</param>
    /// <param name="testMode">[In Only] 0 - normal mode,1 - testing mode</param>
    /// <param name="extractCallback">[In Only] extract callback</param>
    [PreserveSig]
    HRESULT Extract(UInt32[] indices, UInt32 numItems, Int32 testMode, IntPtr extractCallback);

    /// <summary>
    /// Reads a property of the whole archive rather than of one item.
    /// </summary>
    [PreserveSig]
    HRESULT GetArchiveProperty(UInt32 propID, out U2M_PROPVARIANT value);

    /// <summary>
    /// Gives the number of per-item properties that GetPropertyInfo can enumerate.
    /// </summary>
    [PreserveSig]
    HRESULT GetNumberOfProperties(out UInt32 numProps);

    /// <summary>
    /// name receives an unmanaged string pointer that may be null. varType is the type of the
    /// property's value.
    /// </summary>
    [PreserveSig]
    HRESULT GetPropertyInfo(UInt32 index, out IntPtr name, out UInt32 propID, out VARTYPE varType);

    /// <summary>
    /// Gives the number of archive-level properties that GetArchivePropertyInfo can enumerate.
    /// </summary>
    [PreserveSig]
    HRESULT GetNumberOfArchiveProperties(out UInt32 numProps);

    /// <summary>
    /// Works like GetPropertyInfo but for archive-level properties.
    /// </summary>
    [PreserveSig]
    HRESULT GetArchivePropertyInfo(UInt32 index, out IntPtr name, out UInt32 propID, out VARTYPE varType);
}

/// <summary>
/// [Native Delegate] Methods To close a opened file
/// </summary>
/// <param name="inArchive">The address of the interface.</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_Close(IntPtr inArchive);

/// <summary>
/// [Native Delegate] Methods To extract some archive items from archive file
/// </summary>
/// <param name="inArchive">The address of the interface.</param>
/// <param name="indices">[In Only] A pointer to an array of indices in increasing order, can be IntPtr.Zero
/// to extract all items from archive file</param>
/// <param name="numItems">[In Only] The number of indices in the "indices" array.</param>
/// <param name="testMode">[In Only] 0 - normal mode,1 - testing mode</param>
/// <param name="extractCallback">[In Only] extract callback</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_Extract(IntPtr inArchive, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] UInt32[] indices, UInt32 numItems, Int32 testMode, IntPtr extractCallback);

/// <summary>
/// Native delegate for GetArchivePropertyInfo; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetArchivePropertyInfo(IntPtr inArchive, UInt32 index, out IntPtr name, out UInt32 propID, out VARTYPE varType);

/// <summary>
/// Variant of the native delegate whose out value uses the managed-to-unmanaged variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetArchiveProperty_M2U(IntPtr inArchive, UInt32 propID, out M2U_PROPVARIANT prop);

/// <summary>
/// Variant of the native delegate whose out value uses the unmanaged-to-managed variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetArchiveProperty_U2M(IntPtr inArchive, UInt32 propID, out U2M_PROPVARIANT prop);

/// <summary>
/// Native delegate for GetNumberOfArchiveProperties; the first argument is the address of the
/// interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetNumberOfArchiveProperties(IntPtr inArchive, out UInt32 numProps);

/// <summary>
/// [Native Delegate] Method To get the number of archive items
/// </summary>
/// <param name="inArchive">The address of the interface.</param>
/// <param name="numItems">To receive the number of items.</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetNumberOfItems(IntPtr inArchive, out UInt32 numItems);

/// <summary>
/// Native delegate for GetNumberOfProperties; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetNumberOfProperties(IntPtr inArchive, out UInt32 numProps);

/// <summary>
/// Native delegate for GetPropertyInfo; name comes back as an unmanaged pointer.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetPropertyInfo(IntPtr inArchive, UInt32 index, out IntPtr name, out UInt32 propID, out VARTYPE varType);

/// <summary>
/// [Native Delegate] Method To get an archive item properties
/// </summary>
/// <param name="inArchive">The address of the interface.</param>
/// <param name="index">[In Only] Zero-based index of the archive item</param>
/// <param name="propID">[In Only] Property ID - see PropID enumerator</param>
/// <param name="prop">[Out Only] Value of property</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetProperty_M2U(IntPtr inArchive, UInt32 index, UInt32 propID, out M2U_PROPVARIANT prop);

/// <summary>
/// Native delegate for GetProperty that uses the unmanaged-to-managed variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_GetProperty_U2M(IntPtr inArchive, UInt32 index, UInt32 propID, out U2M_PROPVARIANT prop);

/// <summary>
/// [Native Delegate] Method to get the specified archive open
/// </summary>   
/// <param name="inArchive">The address of the interface.</param>
/// <param name="stream">[In Only] Seek and Read interface for archive</param>
/// <param name="maxCheckStartPosition">[In Only] 
/// <code>0 == maxCheckStartPosition</code> is expected only open at a start position
/// Check changed offset position is allowed.</param>
/// <param name="openCallback">[In Only] Can be IntPtr.Zero if you don"t need it</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInArchive_Open(IntPtr inArchive, IntPtr stream, IntPtr maxCheckStartPosition, IntPtr openCallback);
