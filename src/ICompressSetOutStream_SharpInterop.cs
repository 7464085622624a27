using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// [Native Delegates] Methods to free output stream to an encoder in a method compression.
/// </summary>
/// <param name="compressSetOutStream">The address of the interface.</param>
/// <returns>To indicate success, the method should return S_OK.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetOutStream_ReleaseOutStream(IntPtr compressSetOutStream);

/// <summary>
/// [Native Delegates] Methods to set output stream object with which the encoder will use.
/// </summary>
/// <param name="compressSetOutStream">The address of the interface.</param>
/// <param name="outStream">The address of the internal wrapper or mutated stream object implementing the ISequentialOutStream interface..</param>
/// <returns>If success returns S_OK.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetOutStream_SetOutStream(IntPtr compressSetOutStream, IntPtr outStream);
