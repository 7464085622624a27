/*
 * Lets native code give a password to a managed ICryptoSetPassword through one function-table slot
 * after the leading and destructor entries.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICryptoSetPassword_Callback : IUnknown_Callback
{
    ICryptoSetPassword_CryptoSetPassword _cryptoSetPasswordCallback;
    ICryptoSetPassword Cb
    {
        get
        {
            return (ICryptoSetPassword)Callback;
        }
    }

    public ICryptoSetPassword_Callback(ICryptoSetPassword callback)
        : this(callback, 1)
    {
    }

    public ICryptoSetPassword_Callback(ICryptoSetPassword callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _cryptoSetPasswordCallback = new ICryptoSetPassword_CryptoSetPassword(CryptoSetPassword);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_cryptoSetPasswordCallback));
    }

    /// <summary>
    /// The password comes as a byte array with a separate size, both handed on unchanged.
    /// </summary>
    HRESULT CryptoSetPassword(IntPtr cryptoSetPassword, byte[] data, uint size)
    {
        return Cb.CryptoSetPassword(data, size);
    }
}
