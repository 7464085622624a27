/*
 * Hands a 32-bit CRC value to a crypto coder, either through the interface or the stdcall
 * delegate.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000400A00000")]
public interface ICryptoSetCRC : IUnknown
{
    HRESULT CryptoSetCRC(UInt32 crc);
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICryptoSetCRC_CryptoSetCRC(IntPtr cryptoSetCRC, UInt32 crc);
