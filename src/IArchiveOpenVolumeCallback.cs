using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Open callback extension through which a multi-volume handler reads the current volume's
/// properties and opens further volumes by name.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600300000")]
public interface IArchiveOpenVolumeCallback : IUnknown
{
    /// <summary>
    /// A property of the volume being opened, such as its name (kpidName).
    /// </summary>
    HRESULT GetProperty(UInt32 propID, out U2M_PROPVARIANT value);

    /// <summary>
    /// name is the address of the engine's wide string; inStream receives an IInStream address, or
    /// null with S_FALSE when there is no such volume.
    /// </summary>
    HRESULT GetStream(IntPtr name, out IntPtr inStream);
}

/// <summary>
/// Native delegate for GetProperty that fills the managed-to-unmanaged variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveOpenVolumeCallback_GetProperty_M2U(IntPtr archiveOpenVolumeCallback, UInt32 propID, out M2U_PROPVARIANT value);

/// <summary>
/// Native delegate for GetProperty that reads the unmanaged-to-managed variant layout.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveOpenVolumeCallback_GetProperty_U2M(IntPtr archiveOpenVolumeCallback, UInt32 propID, out U2M_PROPVARIANT value);

/// <summary>
/// Native delegate for GetStream; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveOpenVolumeCallback_GetStream(IntPtr archiveOpenVolumeCallback, IntPtr name, out IntPtr inStream);
