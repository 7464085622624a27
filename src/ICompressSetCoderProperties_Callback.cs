/*
 * Lets native code pass coder settings to a managed ICompressSetCoderProperties through one
 * function-table slot. The property IDs, values and count are forwarded unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressSetCoderProperties_Callback : IUnknown_Callback
{
    ICompressSetCoderProperties_SetCoderProperties _setCoderPropertiesCallback;
    ICompressSetCoderProperties Cb
    {
        get
        {
            return (ICompressSetCoderProperties)Callback;
        }
    }

    public ICompressSetCoderProperties_Callback(ICompressSetCoderProperties callback)
        : this(callback, 1)
    {
    }

    public ICompressSetCoderProperties_Callback(ICompressSetCoderProperties callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _setCoderPropertiesCallback = new ICompressSetCoderProperties_SetCoderProperties(SetCoderProperties);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_setCoderPropertiesCallback));
    }

    /// <summary>
    /// The values are received as U2M_PROPVARIANT and passed on without conversion. The GetProperty
    /// bridges, by contrast, convert into M2U_PROPVARIANT. numProps is forwarded alongside the
    /// arrays rather than taken from them.
    /// </summary>
    HRESULT SetCoderProperties(IntPtr compressSetCoderProperties, uint[] propIDs, U2M_PROPVARIANT[] props, uint numProps)
    {
        return Cb.SetCoderProperties(propIDs, props, numProps);
    }
}
