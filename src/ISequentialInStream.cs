using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Interface for a stream that can be read from the front to the end. A read can return fewer bytes
/// than were requested.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000300010000")]
public interface ISequentialInStream : IUnknown
{
    /// <summary>
    /// Method to read up to the specified number of bytes into a buffer from a stream and advances the current position by the number of bytes read.
    /// </summary>
    /// <param name="data">A pointer to a buffer that is to receive the data.</param>
    /// <param name="size">The number of bytes to read from the stream object into the buffer.</param>
    /// <param name="processedSize">The address of the number of bytes that were actually read.</param>
    /// <returns>If an error occurs while writing to the buffer, this function can return HRESULT error codes.</returns>
    HRESULT Read(IntPtr data, UInt32 size, out UInt32 processedSize);
}

/// <summary>
/// [Native Delegate] Method to read up to the specified number of bytes into a buffer from a stream and advances the current position by the number of bytes read.
/// </summary>
/// <param name="sequentialInStream">The address of the interface.</param>
/// <param name="data">A pointer to a buffer that is to receive the data.</param>
/// <param name="size">The number of bytes to read from the stream object into the buffer.</param>
/// <param name="processedSize">The address of the number of bytes that were actually read.</param>
/// <returns>If an error occurs while writing to the buffer, this function can return HRESULT error codes.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ISequentialInStream_Read(IntPtr sequentialInStream, IntPtr data, UInt32 size, out UInt32 processedSize);
