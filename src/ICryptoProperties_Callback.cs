/*
 * Lets native code pass key material to a managed ICryptoProperties through two function-table
 * slots: SetKey at shift and SetInitVector at shift + 1. Both methods forward a byte array and its
 * size.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICryptoProperties_Callback : IUnknown_Callback
{
    ICryptoProperties_SetKey _setKeyCallback;
    /// <summary>
    /// This delegate, like _setKeyCallback, is held in a field so its function pointer stays valid
    /// while native code can call it.
    /// </summary>
    ICryptoProperties_SetInitVector _setInitVectorCallback;

    ICryptoProperties Cb
    {
        get
        {
            return (ICryptoProperties)Callback;
        }
    }

    public ICryptoProperties_Callback(ICryptoProperties callback)
        : this(callback, 2)
    {
    }

    public ICryptoProperties_Callback(ICryptoProperties callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _setKeyCallback = new ICryptoProperties_SetKey(SetKey);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_setKeyCallback));
        _setInitVectorCallback = new ICryptoProperties_SetInitVector(SetInitVector);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_setInitVectorCallback));
    }

    /// <summary>
    /// data arrives as a managed byte[] marshalled by the delegate signature. size is forwarded
    /// beside it and is not compared with the array length here.
    /// </summary>
    HRESULT SetKey(IntPtr cryptoProperties, byte[] data, uint size)
    {
        return Cb.SetKey(data, size);
    }

    HRESULT SetInitVector(IntPtr cryptoProperties, byte[] data, uint size)
    {
        return Cb.SetInitVector(data, size);
    }
}
