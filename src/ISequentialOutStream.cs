using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Interface for a stream that is written from the front to the end.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000300020000")]
public interface ISequentialOutStream : IUnknown
{
    /// <summary>
    /// Method to write a specified number of bytes from a buffer to a stream, and advances the current seek pointer by that number of bytes.
    /// </summary>
    /// <param name="data">Address of data buffer that contain the data to be written to the stream object.</param>
    /// <param name="size">The number of bytes to write to the stream object from buffer.</param>
    /// <param name="processedSize">Address of a 32-bit unsigned integer pointer in which this method writes the number of bytes that were written to the stream object.</param>
    /// <returns>If the method is successful and bytes were written, the method should return S_OK;
    /// otherwise, an error code returned.
    /// Note that, even if the method is successful, the number of bytes actually written may be less than the number requested as the destination may run out of space.</returns>
    HRESULT Write(IntPtr data, UInt32 size, out UInt32 processedSize);
}

/// <summary>
/// [Native Delegate] Method to write a specified number of bytes from a buffer to a stream, and advances the current seek pointer by that number of bytes.
/// </summary>
/// <param name="sequentialOutStream">The address of the interface.</param>
/// <param name="data">Address of data buffer that contain the data to be written to the stream object.</param>
/// <param name="size">The number of bytes to write to the stream object from buffer.</param>
/// <param name="processedSize">Address of a 32-bit unsigned integer pointer in which this method writes the number of bytes that were written to the stream object.</param>
/// <returns>If the method is successful and bytes were written, the method should returns S_OK; otherwise, an error code returned.
/// Note that, even if the method is successful, the number of bytes actually written may be less than the number requested as the destination may run out of space.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ISequentialOutStream_Write(IntPtr sequentialOutStream, IntPtr data, UInt32 size, out UInt32 processedSize);
