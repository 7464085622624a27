/*
 * Lets native code hand decoder property bytes to a managed ICompressSetDecoderProperties2 through
 * one function-table slot after the leading and destructor entries.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressSetDecoderProperties2_Callback : IUnknown_Callback
{
    ICompressSetDecoderProperties2_SetDecoderProperties2 _setDecoderProperties2Callback;
    ICompressSetDecoderProperties2 Cb
    {
        get
        {
            return (ICompressSetDecoderProperties2)Callback;
        }
    }

    public ICompressSetDecoderProperties2_Callback(ICompressSetDecoderProperties2 callback)
        : this(callback, 1)
    {
    }

    public ICompressSetDecoderProperties2_Callback(ICompressSetDecoderProperties2 callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _setDecoderProperties2Callback = new ICompressSetDecoderProperties2_SetDecoderProperties2(SetDecoderProperties2);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_setDecoderProperties2Callback));
    }

    /// <summary>
    /// data is a raw pointer and size is its length as supplied. Nothing is copied here, so the
    /// managed side reads the native memory directly.
    /// </summary>
    HRESULT SetDecoderProperties2(IntPtr compressSetDecoderProperties2, IntPtr data, uint size)
    {
        return Cb.SetDecoderProperties2(data, size);
    }
}
