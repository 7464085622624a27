/*
 * Callback for extracting items into caller-supplied streams: the native side can ask whether
 * stream extraction is used, request an output stream for each named item, announce each operation
 * and report its result with an encryption flag. Interface and stdcall delegate forms are both
 * declared.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000100300000")]
public interface IFolderExtractToStreamCallback : IUnknown
{
    HRESULT UseExtractToStream(out Int32 res);
    /// <summary>
    /// outStream returns a native stream pointer, and getProp is passed through as a raw pointer.
    /// </summary>
    HRESULT GetStream7(string name, Int32 isDir, out IntPtr outStream, Int32 askExtractMode, IntPtr getProp);
    HRESULT PrepareOperation7(Int32 askExtractMode);
    HRESULT SetOperationResult7(Int32 resultEOperationResult, Int32 encrypted);
}

/// <summary>
/// name is converted from a native wide string via WideStringMarshaler.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderExtractToStreamCallback_GetStream7(IntPtr folderExtractToStreamCallback, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(WideStringMarshaler))] string name, Int32 isDir, out IntPtr outStream, Int32 askExtractMode, IntPtr getProp);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderExtractToStreamCallback_PrepareOperation7(IntPtr folderExtractToStreamCallback, Int32 askExtractMode);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderExtractToStreamCallback_SetOperationResult7(IntPtr folderExtractToStreamCallback, Int32 resultEOperationResult, Int32 encrypted);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderExtractToStreamCallback_UseExtractToStream(IntPtr folderExtractToStreamCallback, out Int32 res);
