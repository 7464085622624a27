/*
 * Stdcall delegate form of the text password query, taking the interface address first.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICryptoGetTextPassword_CryptoGetTextPassword(IntPtr cryptoGetTextPassword, out IntPtr password);
