using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Callback through which IInArchive.Extract asks for an output stream for each item and reports
/// each item's result.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600200000")]
public interface IArchiveExtractCallback : IProgress
{
    /// <summary>
    /// outStream receives the address of an ISequentialOutStream, or null to skip the item's data.
    /// askExtractMode is 0 to extract, 1 to test and 2 to skip.
    /// </summary>
    HRESULT GetStream(UInt32 index, out IntPtr outStream, Int32 askExtractMode);

    /// <summary>
    /// Called before the item's data is processed, with the same askExtractMode.
    /// </summary>
    HRESULT PrepareOperation(Int32 askExtractMode);

    /// <summary>
    /// opRes is 0 for success, or an error such as a data or CRC error.
    /// </summary>
    HRESULT SetOperationResult(Int32 opRes);
}

/// <summary>
/// Native delegate for GetStream; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveExtractCallback_GetStream(IntPtr archiveExtractCallback, UInt32 index, out IntPtr outStream, Int32 askExtractMode);

/// <summary>
/// Native delegate for PrepareOperation; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveExtractCallback_PrepareOperation(IntPtr archiveExtractCallback, Int32 askExtractMode);

/// <summary>
/// Native delegate for SetOperationResult; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveExtractCallback_SetOperationResult(IntPtr archiveExtractCallback, Int32 opRes);
