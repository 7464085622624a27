/*
 * Lets native code obtain an optional password from a managed ICryptoGetTextPassword2 through one
 * function-table slot. Both out values travel back unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICryptoGetTextPassword2_Callback : IUnknown_Callback
{
    ICryptoGetTextPassword2_CryptoGetTextPassword2 _cryptoGetTextPassword2Callback;
    ICryptoGetTextPassword2 Cb
    {
        get
        {
            return (ICryptoGetTextPassword2)Callback;
        }
    }

    public ICryptoGetTextPassword2_Callback(ICryptoGetTextPassword2 callback)
        : this(callback, 1)
    {
    }

    public ICryptoGetTextPassword2_Callback(ICryptoGetTextPassword2 callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _cryptoGetTextPassword2Callback = new ICryptoGetTextPassword2_CryptoGetTextPassword2(CryptoGetTextPassword2);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_cryptoGetTextPassword2Callback));
    }

    /// <summary>
    /// passwordIsDefined is an Int32 flag beside the password pointer. Whatever the managed object
    /// sets for them reaches native code without conversion.
    /// </summary>
    HRESULT CryptoGetTextPassword2(IntPtr cryptoGetTextPassword2, out Int32 passwordIsDefined, out IntPtr password)
    {
        return Cb.CryptoGetTextPassword2(out passwordIsDefined, out password);
    }
}
