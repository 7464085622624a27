/*
 * Stdcall delegates matching each method of the folder extraction callback, each taking the
 * callback's address as its first argument so the methods can be invoked through native function
 * pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Both names pass through WideStringMarshaler; the time and size arguments stay raw pointers, and
/// the chosen answer goes back through the out integer.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderArchiveExtractCallback_AskOverwrite(
    IntPtr folderArchiveExtractCallback,
    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(WideStringMarshaler))] string existName,
    IntPtr existTime,
    IntPtr existSize,
    [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(WideStringMarshaler))] string newName,
    IntPtr newTime,
    IntPtr newSize,
    out Int32 answer);

/// <summary>
/// The message is converted from a native wide string by the custom marshaler.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderArchiveExtractCallback_MessageError(IntPtr folderArchiveExtractCallback, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(WideStringMarshaler))] string message);

/// <summary>
/// position is a raw pointer rather than a value, so its contents are read from native memory.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderArchiveExtractCallback_PrepareOperation(IntPtr folderArchiveExtractCallback, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(WideStringMarshaler))] string name, Int32 isFolder, Int32 askExtractMode, IntPtr position);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IFolderArchiveExtractCallback_SetOperationResult(IntPtr folderArchiveExtractCallback, Int32 opRes, Int32 encrypted);
