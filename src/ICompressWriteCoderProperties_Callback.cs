/*
 * Lets native code ask a managed ICompressWriteCoderProperties to write its coder properties,
 * through one function-table slot after the leading and destructor entries.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressWriteCoderProperties_Callback : IUnknown_Callback
{
    ICompressWriteCoderProperties_WriteCoderProperties _writeCoderPropertiesCallback;
    ICompressWriteCoderProperties Cb
    {
        get
        {
            return (ICompressWriteCoderProperties)Callback;
        }
    }

    public ICompressWriteCoderProperties_Callback(ICompressWriteCoderProperties callback)
        : this(callback, 1)
    {
    }

    public ICompressWriteCoderProperties_Callback(ICompressWriteCoderProperties callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _writeCoderPropertiesCallback = new ICompressWriteCoderProperties_WriteCoderProperties(WriteCoderProperties);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_writeCoderPropertiesCallback));
    }

    /// <summary>
    /// outStream stays a native stream pointer. It is passed to the managed object unchanged for it
    /// to write into.
    /// </summary>
    HRESULT WriteCoderProperties(IntPtr compressWriteCoderProperties, IntPtr outStream)
    {
        return Cb.WriteCoderProperties(outStream);
    }
}
