using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Lets a handler open an archive from a stream that can only be read from front to end.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600610000")]
public interface IArchiveOpenSeq : IUnknown
{
    /// <summary>
    /// stream is the address of an ISequentialInStream.
    /// </summary>
    HRESULT OpenSeq(IntPtr stream);
}

/// <summary>
/// Native delegate for OpenSeq; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveOpenSeq_OpenSeq(IntPtr archiveOpenSeq, IntPtr stream);
