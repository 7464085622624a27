/*
 * Fetches one property by ID into a U2M_PROPVARIANT, whose vt field tells which union member holds
 * the value.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000100200000")]
public interface IGetProp : IUnknown
{
    HRESULT GetProp(
    UInt32 propID,
    out U2M_PROPVARIANT value);
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IGetProp_GetProp(
    IntPtr getProp,
    UInt32 propID,
    out U2M_PROPVARIANT value);
