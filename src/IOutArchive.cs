/*
 * Writes an archive: UpdateItems takes the output stream, item count and update callback as native
 * pointers, and GetFileTimeType returns the time format as an integer.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000600A00000")]
public interface IOutArchive : IUnknown
{
    HRESULT UpdateItems(IntPtr outStream, UInt32 numItems, IntPtr updateCallback);

    HRESULT GetFileTimeType(out UInt32 type);
}

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IOutArchive_GetFileTimeType(IntPtr outArchive, out UInt32 type);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IOutArchive_UpdateItems(IntPtr outArchive, IntPtr outStream, UInt32 numItems, IntPtr updateCallback);
