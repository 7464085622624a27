/*
 * Returns a stream's file properties in one CStreamFileProps structure, through the interface or
 * the stdcall delegate.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000300090000")]
public interface IStreamGetProps2 : IUnknown
{
    HRESULT GetProps2(out CStreamFileProps props);
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IStreamGetProps2_GetProps2(IntPtr streamGetProps2, out CStreamFileProps props);
