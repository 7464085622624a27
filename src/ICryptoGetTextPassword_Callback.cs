/*
 * Lets native code request a password from a managed ICryptoGetTextPassword through one
 * function-table slot after the leading and destructor entries.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICryptoGetTextPassword_Callback : IUnknown_Callback
{
    ICryptoGetTextPassword_CryptoGetTextPassword _cryptoGetTextPasswordCallback;
    ICryptoGetTextPassword Cb
    {
        get
        {
            return (ICryptoGetTextPassword)Callback;
        }
    }

    public ICryptoGetTextPassword_Callback(ICryptoGetTextPassword callback)
        : this(callback, 1)
    {
    }

    public ICryptoGetTextPassword_Callback(ICryptoGetTextPassword callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _cryptoGetTextPasswordCallback = new ICryptoGetTextPassword_CryptoGetTextPassword(CryptoGetTextPassword);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_cryptoGetTextPasswordCallback));
    }

    /// <summary>
    /// The password returns as a raw pointer produced by the managed object. This bridge neither
    /// allocates nor frees it.
    /// </summary>
    HRESULT CryptoGetTextPassword(IntPtr cryptoGetTextPassword, out IntPtr password)
    {
        return Cb.CryptoGetTextPassword(out password);
    }
}
