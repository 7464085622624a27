/*
 * Reports the result of extracting one named item, with the result code and encryption flag as
 * 32-bit integers.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000100080000")]
public interface IFolderArchiveExtractCallback2 : IUnknown
{
    HRESULT ReportExtractResult(Int32 opRes, Int32 encrypted, string name);
}

/// <summary>
/// The name is converted from a native wide string by WideStringMarshaler rather than default
/// string marshaling.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderArchiveExtractCallback2_ReportExtractResult(IntPtr folderArchiveExtractCallback2, Int32 opRes, Int32 encrypted, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(WideStringMarshaler))] string name);
