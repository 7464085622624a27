/*
 * Interface that returns a password as a raw native pointer through an out parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000500100000")]
public interface ICryptoGetTextPassword : IUnknown
{
    HRESULT CryptoGetTextPassword(out IntPtr password);
}
