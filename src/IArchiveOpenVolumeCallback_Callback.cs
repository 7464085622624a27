/*
 * Lets native code call a managed IArchiveOpenVolumeCallback through a function table built by the
 * IUnknown_Callback base. The constructor turns two delegates into function pointers and writes
 * them into two consecutive slots, GetProperty first and GetStream second. Each native call lands
 * in a private method here, which calls the wrapped object and returns its HRESULT unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class IArchiveOpenVolumeCallback_Callback : IUnknown_Callback
{
    /// <summary>
    /// These delegates are kept in fields so they live as long as this object. The native side
    /// holds only the raw function pointers, and those become invalid once a delegate is garbage
    /// collected.
    /// </summary>
    IArchiveOpenVolumeCallback_GetProperty_M2U _getPropertyCallback;
    IArchiveOpenVolumeCallback_GetStream _getStreamCallback;

    IArchiveOpenVolumeCallback Cb
    {
        get
        {
            return (IArchiveOpenVolumeCallback)Callback;
        }
    }

    public IArchiveOpenVolumeCallback_Callback(IArchiveOpenVolumeCallback callback)
        : this(callback, 2)
    {
    }

    public IArchiveOpenVolumeCallback_Callback(IArchiveOpenVolumeCallback callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        // This is the index of the first slot this class fills: three leading entries plus however
        // many destructor entries the detector reports. GetProperty goes at shift and GetStream at
        // shift + 1.
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _getPropertyCallback = new IArchiveOpenVolumeCallback_GetProperty_M2U(GetProperty);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_getPropertyCallback));
        _getStreamCallback = new IArchiveOpenVolumeCallback_GetStream(GetStream);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_getStreamCallback));
    }

    HRESULT GetProperty(IntPtr archiveOpenVolumeCallback, uint propID, out M2U_PROPVARIANT prop)
    {
        U2M_PROPVARIANT uvprop;
        HRESULT hr = Cb.GetProperty(propID, out uvprop);
        // Only vt and the 64-bit uhVal.QuadPart are carried across. A property with vt V and a
        // quad value of 42 arrives as vt V with unionMember 42, and the struct is built even when
        // hr reports failure.
        prop = new M2U_PROPVARIANT { vt = uvprop.vt, unionMember = uvprop.uhVal.QuadPart };
        return hr;
    }

    HRESULT GetStream(IntPtr archiveOpenVolumeCallback, IntPtr name, out IntPtr inStream)
    {
        return Cb.GetStream(name, out inStream);
    }
}
