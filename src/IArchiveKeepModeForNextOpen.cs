using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Asks a handler to keep its current open mode for the next Open.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600040000")]
public interface IArchiveKeepModeForNextOpen : IUnknown
{
    HRESULT KeepModeForNextOpen();
}

/// <summary>
/// Native delegate for KeepModeForNextOpen; the only argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveKeepModeForNextOpen_KeepModeForNextOpen(IntPtr archiveKeepModeForNextOpen);
