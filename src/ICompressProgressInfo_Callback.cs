/*
 * Lets native code report ratio progress to a managed ICompressProgressInfo through one
 * function-table slot placed after the leading and destructor entries. The managed HRESULT is
 * returned to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressProgressInfo_Callback : IUnknown_Callback
{
    ICompressProgressInfo_SetRatioInfo _setRatioInfoCallback;
    ICompressProgressInfo Cb
    {
        get
        {
            return (ICompressProgressInfo)Callback;
        }
    }

    public ICompressProgressInfo_Callback(ICompressProgressInfo callback)
        : this(callback, 1)
    {
    }

    public ICompressProgressInfo_Callback(ICompressProgressInfo callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _setRatioInfoCallback = new ICompressProgressInfo_SetRatioInfo(SetRatioInfo);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_setRatioInfoCallback));
    }

    /// <summary>
    /// inSize and outSize are raw pointers that may point at sizes. They are not dereferenced here,
    /// so the managed side decides how to read them.
    /// </summary>
    HRESULT SetRatioInfo(IntPtr compressProgressInfo, IntPtr inSize, IntPtr outSize)
    {
        return Cb.SetRatioInfo(inSize, outSize);
    }
}
