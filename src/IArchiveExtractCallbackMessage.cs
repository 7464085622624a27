using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Extract callback extension that reports a result for an item or block by index type.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600210000")]
public interface IArchiveExtractCallbackMessage : IProgress
{
    /// <summary>
    /// indexType takes NEventIndexType values; opRes is an operation result.
    /// </summary>
    HRESULT ReportExtractResult(UInt32 indexType, UInt32 index, Int32 opRes);
}

/// <summary>
/// Native delegate for ReportExtractResult; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IArchiveExtractCallbackMessage_ReportExtractResult(IntPtr archiveExtractCallbackMessage, UInt32 indexType, UInt32 index, Int32 opRes);
