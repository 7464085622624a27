using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Lets a handler accept data after the end of the archive it recognises.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600050000")]
public interface IArchiveAllowTail : IUnknown
{
    /// <summary>
    /// allowTail is treated as a boolean.
    /// </summary>
    HRESULT AllowTail(Int32 allowTail);
}

/// <summary>
/// Native delegate for AllowTail; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveAllowTail_AllowTail(IntPtr archiveAllowTail, Int32 allowTail);
