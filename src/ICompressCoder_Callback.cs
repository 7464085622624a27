/*
 * Lets native code call Code on a managed ICompressCoder through one function-table slot placed
 * after the leading and destructor entries. The managed result is returned unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressCoder_Callback : IUnknown_Callback
{
    ICompressCoder_Code _codeCallback;
    ICompressCoder Cb
    {
        get
        {
            return (ICompressCoder)Callback;
        }
    }

    public ICompressCoder_Callback(ICompressCoder callback)
        : this(callback, 1)
    {
    }

    public ICompressCoder_Callback(ICompressCoder callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _codeCallback = new ICompressCoder_Code(Code);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_codeCallback));
    }

    /// <summary>
    /// Streams, sizes and progress stay raw pointers in the same order. Reading them is left to the
    /// managed implementation.
    /// </summary>
    HRESULT Code(IntPtr compressCoder, IntPtr inStream, IntPtr outStream, IntPtr inSize, IntPtr outSize, IntPtr progress)
    {
        return Cb.Code(inStream, outStream, inSize, outSize, progress);
    }
}
