using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Open callback extension that names the sub-archive being opened.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600500000")]
public interface IArchiveOpenSetSubArchiveName : IUnknown
{
    /// <summary>
    /// name is the address of a wide string.
    /// </summary>
    HRESULT SetSubArchiveName(IntPtr name);
}

/// <summary>
/// Native delegate for SetSubArchiveName; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveOpenSetSubArchiveName_SetSubArchiveName(IntPtr archiveOpenSetSubArchiveName, IntPtr name);
