/*
 * Enumerates hashers by index: count them, read one property of a hasher into a PROPVARIANT, and
 * create a hasher returned as a native pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000400C10000")]
public interface IHashers : IUnknown
{
    UInt32 GetNumHashers();
    /// <summary>
    /// value is passed by ref, so the caller supplies the structure and the callee fills it in.
    /// </summary>
    HRESULT GetHasherProp(UInt32 index, UInt32 propID, ref U2M_PROPVARIANT value);
    HRESULT CreateHasher(UInt32 index, out IntPtr hasher);
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IHashers_CreateHasher(IntPtr hashers, uint index, out IntPtr hasher);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IHashers_GetHasherProp(IntPtr hashers, uint index, uint propID, ref U2M_PROPVARIANT value);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate UInt32 IHashers_GetNumHashers(IntPtr hashers);
