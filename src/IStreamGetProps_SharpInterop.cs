/*
 * Stdcall delegate that reads a stream's size, three FILETIME stamps and attributes in one call.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IStreamGetProps_GetProps(IntPtr streamGetProps, out UInt64 size, out FILETIME cTime, out FILETIME aTime, out FILETIME mTime, out UInt32 attrib);
