/*
 * Password query that also reports, through a 32-bit integer flag, whether any password is
 * defined, in both interface and stdcall delegate form.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000500110000")]
public interface ICryptoGetTextPassword2 : IUnknown
{
    HRESULT CryptoGetTextPassword2(out Int32 passwordIsDefined, out IntPtr password);
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICryptoGetTextPassword2_CryptoGetTextPassword2(IntPtr cryptoGetTextPassword2, out Int32 passwordIsDefined, out IntPtr password);
