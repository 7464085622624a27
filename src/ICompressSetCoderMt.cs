using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Sets the number of threads a coder may use.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400250000")]
public interface ICompressSetCoderMt : IUnknown
{
    HRESULT SetNumberOfThreads(UInt32 numThreads);
}

/// <summary>
/// Native delegate for SetNumberOfThreads; the first argument is the address of the interface.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ICompressSetCoderMt_SetNumberOfThreads(IntPtr compressSetCoderMt, UInt32 numThreads);
