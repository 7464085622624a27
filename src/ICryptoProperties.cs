/*
 * Passes a key and an initialization vector to a crypto coder as byte arrays with explicit sizes.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000400800000")]
public interface ICryptoProperties : IUnknown
{
    HRESULT SetKey(byte[] data, UInt32 size);

    HRESULT SetInitVector(byte[] data, UInt32 size);
}

/// <summary>
/// SizeParamIndex is zero-based and points at size, so when native code calls in, size elements are
/// marshaled into data.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICryptoProperties_SetInitVector(IntPtr cryptoProperties, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, UInt32 size);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICryptoProperties_SetKey(IntPtr cryptoProperties, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, UInt32 size);
