/*
 * Lets native code call a managed ICompressCodecsInfo through a function table from the
 * IUnknown_Callback base. Four consecutive slots receive function pointers for GetNumMethods,
 * GetProperty, CreateDecoder and CreateEncoder, in that order. Each native call drops its first
 * argument, the native object pointer, forwards the rest to the wrapped object, and returns its
 * HRESULT. Only GetProperty reshapes data, converting the managed property struct into the native
 * layout.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class ICompressCodecsInfo_Callback : IUnknown_Callback
{
    /// <summary>
    /// These fields keep the four delegates reachable. Without them the garbage collector could
    /// free a delegate whose function pointer is still in the table.
    /// </summary>
    ICompressCodecsInfo_GetNumMethods _getNumMethodsCallback;
    ICompressCodecsInfo_GetProperty_M2U _getPropertyCallback;
    ICompressCodecsInfo_CreateDecoder _createDecoderCallback;
    ICompressCodecsInfo_CreateEncoder _createEncoderCallback;

    ICompressCodecsInfo Cb
    {
        get
        {
            return (ICompressCodecsInfo)Callback;
        }
    }

    public ICompressCodecsInfo_Callback(ICompressCodecsInfo callback)
        : this(callback, 4)
    {
    }

    public ICompressCodecsInfo_Callback(ICompressCodecsInfo callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        // The slot order must match the native interface's method order. For example, swapping
        // CreateDecoder and CreateEncoder would make native requests for a decoder reach the
        // encoder factory.
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _getNumMethodsCallback = new ICompressCodecsInfo_GetNumMethods(GetNumMethods);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_getNumMethodsCallback));
        _getPropertyCallback = new ICompressCodecsInfo_GetProperty_M2U(GetProperty);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_getPropertyCallback));
        _createDecoderCallback = new ICompressCodecsInfo_CreateDecoder(CreateDecoder);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_createDecoderCallback));
        _createEncoderCallback = new ICompressCodecsInfo_CreateEncoder(CreateEncoder);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 3) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_createEncoderCallback));
    }

    HRESULT GetNumMethods(IntPtr compressCodecsInfo, out uint numMethods)
    {
        return Cb.GetNumMethods(out numMethods);
    }

    HRESULT GetProperty(IntPtr compressCodecsInfo, uint index, uint propID, out M2U_PROPVARIANT prop)
    {
        U2M_PROPVARIANT uvprop;
        HRESULT hr = Cb.GetProperty(index, propID, out uvprop);
        // Only vt and uhVal.QuadPart survive the conversion. For a value with quad part 5,
        // unionMember becomes 5.
        prop = new M2U_PROPVARIANT { vt = uvprop.vt, unionMember = uvprop.uhVal.QuadPart };
        return hr;
    }

    /// <summary>
    /// iid is passed by reference, so any change the managed method makes to it is visible to the
    /// native caller. The returned pointer is passed back as given.
    /// </summary>
    HRESULT CreateDecoder(IntPtr compressCodecsInfo, uint index, ref Guid iid, out IntPtr decoder)
    {
        return Cb.CreateDecoder(index, ref iid, out decoder);
    }

    HRESULT CreateEncoder(IntPtr compressCodecsInfo, uint index, ref Guid iid, out IntPtr encoder)
    {
        return Cb.CreateEncoder(index, ref iid, out encoder);
    }
}
