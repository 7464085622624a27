/*
 * Lets a coder write its properties to a given output stream, through either the managed interface
 * or a stdcall delegate.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000400230000")]
public interface ICompressWriteCoderProperties : IUnknown
{
    HRESULT WriteCoderProperties(IntPtr outStream);
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressWriteCoderProperties_WriteCoderProperties(IntPtr compressWriteCoderProperties, IntPtr outStream);
