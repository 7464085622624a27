/*
 * Lets native code call a managed ICompressFilter through two function-table slots: Init at shift
 * and Filter at shift + 1. Each method drops the native object pointer and returns whatever the
 * wrapped object returns.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressFilter_Callback : IUnknown_Callback
{
    ICompressFilter_Init _initCallback;
    /// <summary>
    /// Kept in a field, like _initCallback, so the function pointer written for it stays valid.
    /// </summary>
    ICompressFilter_Filter _filterCallback;
    ICompressFilter Cb
    {
        get
        {
            return (ICompressFilter)Callback;
        }
    }

    public ICompressFilter_Callback(ICompressFilter callback)
        : this(callback, 2)
    {
    }

    public ICompressFilter_Callback(ICompressFilter callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _initCallback = new ICompressFilter_Init(Init);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_initCallback));
        _filterCallback = new ICompressFilter_Filter(Filter);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_filterCallback));
    }

    HRESULT Init(IntPtr compressFilter)
    {
        return Cb.Init();
    }

    /// <summary>
    /// Unlike the other bridged methods, this one returns a plain uint instead of an HRESULT. That
    /// number goes back to native code exactly as the managed filter produced it.
    /// </summary>
    uint Filter(IntPtr compressFilter, IntPtr data, uint size)
    {
        return Cb.Filter(data, size);
    }
}
