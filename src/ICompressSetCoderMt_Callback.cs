/*
 * Lets native code set a thread count on a managed ICompressSetCoderMt through one function-table
 * slot placed after the leading and destructor entries.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressSetCoderMt_Callback : IUnknown_Callback
{
    ICompressSetCoderMt_SetNumberOfThreads _setNumberOfThreadsCallback;
    ICompressSetCoderMt Cb
    {
        get
        {
            return (ICompressSetCoderMt)Callback;
        }
    }

    public ICompressSetCoderMt_Callback(ICompressSetCoderMt callback)
        : this(callback, 1)
    {
    }

    public ICompressSetCoderMt_Callback(ICompressSetCoderMt callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _setNumberOfThreadsCallback = new ICompressSetCoderMt_SetNumberOfThreads(SetNumberOfThreads);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_setNumberOfThreadsCallback));
    }

    /// <summary>
    /// numThreads is forwarded without any range check, so a value of 0 reaches the managed object
    /// as 0.
    /// </summary>
    HRESULT SetNumberOfThreads(IntPtr compressSetCoderMt, uint numThreads)
    {
        return Cb.SetNumberOfThreads(numThreads);
    }
}
