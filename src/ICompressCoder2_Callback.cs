/*
 * Lets native code call the single Code method of a managed ICompressCoder2. The delegate's
 * function pointer goes into the first slot after the leading and destructor entries. The call is
 * forwarded with the native object pointer removed.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressCoder2_Callback : IUnknown_Callback
{
    ICompressCoder2_Code _codeCallback;
    ICompressCoder2 Cb
    {
        get
        {
            return (ICompressCoder2)Callback;
        }
    }

    public ICompressCoder2_Callback(ICompressCoder2 callback)
        : this(callback, 1)
    {
    }

    public ICompressCoder2_Callback(ICompressCoder2 callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _codeCallback = new ICompressCoder2_Code(Code);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_codeCallback));
    }

    /// <summary>
    /// The stream and size arrays and their counts are handed on exactly as received. The counts
    /// are forwarded alongside the arrays and are not derived from them.
    /// </summary>
    HRESULT Code(IntPtr compressCoder2, IntPtr[] inStreams, IntPtr[] inSizes, uint numInStreams, IntPtr[] outStreams, IntPtr[] outSizes, uint numOutStreams, IntPtr progress)
    {
        return Cb.Code(inStreams, inSizes, numInStreams, outStreams, outSizes, numOutStreams, progress);
    }
}
