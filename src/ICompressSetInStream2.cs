using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// [Native Delegate] Methods to free in-stream of an encoder inside a method compression encoder.
/// </summary>
/// <param name="compressSetInStream2">The address of the interface.</param>
/// <param name="streamIndex">The stream index.</param>
/// <returns>If success returns S_OK.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetInStream2_ReleaseInStream2(IntPtr compressSetInStream2, UInt32 streamIndex);

/// <summary>
/// [Native Delegates] Methods to set in-stream of an encoder inside a method compression encoder.
/// </summary>
/// <param name="compressSetInStream2">The address of the interface.</param>
/// <param name="streamIndex">The stream index.</param>
/// <param name="inStream">The address of the internal wrapper or mutated stream object implementing the ISequentialInStream interface.</param>
/// <returns>If success returns S_OK.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetInStream2_SetInStream2(IntPtr compressSetInStream2, UInt32 streamIndex, IntPtr inStream);

/// <summary>
///  [Native Delegates] Methods to set in-stream of an encoder inside a method compression encoder.
/// </summary>
/// <param name="compressSetInStream">The address of the interface.</param>
/// <param name="inStream">The address of the internal wrapper or mutated stream object implementing the ISequentialInStream interface.</param>
/// <returns>If success returns S_OK.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetInStream_GetSubStreamSize(IntPtr compressSetInStream, IntPtr inStream);

/// <summary>
///  [Native Delegates] Methods to free in-stream of an encoder inside a method compression encoder.
/// </summary>
/// <param name="compressSetInStream">The address of the interface.</param>
/// <returns>If success returns S_OK.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetInStream_ReleaseInStream(IntPtr compressSetInStream);
