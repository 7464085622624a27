/*
 * Lets native code call a managed IArchiveUpdateCallback by extending the IProgress_Callback
 * bridge with four more function-table slots. The base constructor runs first, and then this
 * constructor writes GetUpdateItemInfo, GetProperty, GetStream and SetOperationResult in that
 * order. Each entry forwards its arguments to the wrapped object, drops the leading native object
 * pointer, and returns the managed HRESULT unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class IArchiveUpdateCallback_Callback : IProgress_Callback
{
    /// <summary>
    /// The four delegates are kept in fields so they stay alive as long as this object. The
    /// function pointers taken from them are valid only while the delegates are not collected.
    /// </summary>
    IArchiveUpdateCallback_GetUpdateItemInfo _getUpdateItemInfoCallback;
    IArchiveUpdateCallback_GetProperty_M2U _getPropertyCallback;
    IArchiveUpdateCallback_GetStream _getStreamCallback;
    IArchiveUpdateCallback_SetOperationResult _setOperationResultCallback;

    IArchiveUpdateCallback Cb
    {
        get
        {
            return (IArchiveUpdateCallback)Callback;
        }
    }

    /// <summary>
    /// The default count of 6 covers the two slots the progress base fills plus the four added
    /// below.
    /// </summary>
    public IArchiveUpdateCallback_Callback(IArchiveUpdateCallback callback)
        : this(callback, 6)
    {
    }

    public IArchiveUpdateCallback_Callback(IArchiveUpdateCallback callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        // Writing starts at shift + 2 because slots shift and shift + 1 belong to the
        // IProgress_Callback base. Reusing those indexes would overwrite its entries.
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _getUpdateItemInfoCallback = new IArchiveUpdateCallback_GetUpdateItemInfo(GetUpdateItemInfo);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_getUpdateItemInfoCallback));
        _getPropertyCallback = new IArchiveUpdateCallback_GetProperty_M2U(GetProperty);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 3) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_getPropertyCallback));
        _getStreamCallback = new IArchiveUpdateCallback_GetStream(GetStream);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 4) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_getStreamCallback));
        _setOperationResultCallback = new IArchiveUpdateCallback_SetOperationResult(SetOperationResult);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 5) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_setOperationResultCallback));
    }

    HRESULT GetUpdateItemInfo(IntPtr archiveUpdateCallback, uint index, out int newData, out int newProps, out uint indexInArchive)
    {
        // The three out values come straight from the managed object and are not checked or
        // changed.
        return Cb.GetUpdateItemInfo(index, out newData, out newProps, out indexInArchive);
    }

    HRESULT GetProperty(IntPtr archiveUpdateCallback, uint index, uint propID, out M2U_PROPVARIANT prop)
    {
        U2M_PROPVARIANT uvprop;
        HRESULT hr = Cb.GetProperty(index, propID, out uvprop);
        // The managed U2M_PROPVARIANT is narrowed to its type tag and its 64-bit union value. A
        // quad value of 7 crosses as unionMember 7, and the result is produced whatever hr says.
        prop = new M2U_PROPVARIANT { vt = uvprop.vt, unionMember = uvprop.uhVal.QuadPart };
        return hr;
    }

    HRESULT GetStream(IntPtr archiveUpdateCallback, uint index, out IntPtr inStream)
    {
        return Cb.GetStream(index, out inStream);
    }

    HRESULT SetOperationResult(IntPtr archiveUpdateCallback, Int32 operationResult)
    {
        return Cb.SetOperationResult(operationResult);
    }
}
