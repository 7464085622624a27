/*
 * Asks a crypto coder to reset its initialization vector; the delegate takes the interface address
 * as its only argument.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-0004008C0000")]
public interface ICryptoResetInitVector : IUnknown
{
  HRESULT ResetInitVector();
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICryptoResetInitVector_ResetInitVector(IntPtr cryptoResetInitVector);
