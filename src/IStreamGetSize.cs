using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Methods to read size from a stream object.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000300060000")]
public interface IStreamGetSize : IUnknown
{
    /// <summary>
    /// Method to read the size of the given stream object.
    /// </summary>
    /// <param name="size">The address that this method assigns the result of UNIT64 value of size.</param>
    /// <returns>If this method successful return S_OK else DISP_E_MEMBERNOTFOUND.</returns>
    [PreserveSig]
    HRESULT GetSize(out UInt64 size);
}

/// <summary>
/// [Native Delegate] Method to read the size of the given stream object.
/// </summary>
/// <param name="streamGetSize">The address of the interface.</param>
/// <param name="size">The address that this method assigns the result of UNIT64 value of size.</param>
/// <returns>If this method successful return S_OK else DISP_E_MEMBERNOTFOUND.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IStreamGetSize_GetSize(IntPtr streamGetSize, out UInt64 size);
