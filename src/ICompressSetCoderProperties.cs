using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Sets an encoder's properties by NCoderPropID, such as its dictionary size and level.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400200000")]
public interface ICompressSetCoderProperties : IUnknown
{
    /// <summary>
    /// propIDs and props are parallel arrays of numProps entries.
    /// </summary>
    HRESULT SetCoderProperties(UInt32[] propIDs, U2M_PROPVARIANT[] props, UInt32 numProps);
}

/// <summary>
/// Native delegate for SetCoderProperties; both arrays carry numProps entries.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetCoderProperties_SetCoderProperties(IntPtr compressSetCoderProperties,
    [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] UInt32[] propIDs,
    [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] U2M_PROPVARIANT[] props,
    UInt32 numProps);
