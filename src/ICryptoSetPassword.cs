/*
 * Gives a crypto coder a password as a byte array plus its length.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000400900000")]
public interface ICryptoSetPassword : IUnknown
{
    HRESULT CryptoSetPassword(byte[] data, UInt32 size);
}

/// <summary>
/// SizeParamIndex 2 points at size, which sets the array length for native-to-managed calls.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICryptoSetPassword_CryptoSetPassword(IntPtr cryptoSetPassword, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] data, UInt32 size);
