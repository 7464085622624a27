using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Callback through which IOutArchive.UpdateItems learns each item of the new archive: whether it
/// is new or kept, its properties and its data.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600800000")]
public interface IArchiveUpdateCallback : IProgress
{
    /// <summary>
    /// newData and newProps are flags; indexInArchive is the old item's index, or 0xFFFFFFFF for a
    /// new item.
    /// </summary>
    HRESULT GetUpdateItemInfo(UInt32 index, out Int32 newData, out Int32 newProps, out UInt32 indexInArchive);

    /// <summary>
    /// A property of the item, such as its path, size or modification time.
    /// </summary>
    HRESULT GetProperty(UInt32 index, UInt32 propID, out U2M_PROPVARIANT value);

    /// <summary>
    /// inStream receives the address of an ISequentialInStream of the item's data.
    /// </summary>
    HRESULT GetStream(UInt32 index, out IntPtr inStream);

    /// <summary>
    /// The result of the item just written.
    /// </summary>
    HRESULT SetOperationResult(Int32 operationResult);
}

/// <summary>
/// Native delegate for GetUpdateItemInfo; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveUpdateCallback_GetUpdateItemInfo(IntPtr archiveUpdateCallback, UInt32 index, out Int32 newData, out Int32 newProps, out UInt32 indexInArchive);

/// <summary>
/// Native delegate for GetProperty that fills the managed-to-unmanaged variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveUpdateCallback_GetProperty_M2U(IntPtr archiveUpdateCallback, UInt32 index, UInt32 propID, out M2U_PROPVARIANT value);

/// <summary>
/// Native delegate for GetStream; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveUpdateCallback_GetStream(IntPtr archiveUpdateCallback, UInt32 index, out IntPtr inStream);

/// <summary>
/// Native delegate for SetOperationResult; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveUpdateCallback_SetOperationResult(IntPtr archiveUpdateCallback, Int32 operationResult);
