using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Methods to write, set pos and set size in a sequential output stream.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000300040000")]
public interface IOutStream : ISequentialOutStream
{
    /// <summary>
    /// seekOrigin takes STREAM_SEEK values. newPosition is the address of a 64-bit value that
    /// receives the new position.
    /// </summary>
    HRESULT Seek(Int64 offset, UInt32 seekOrigin, IntPtr newPosition);
    /// <summary>
    /// Method to set the size of the internal stream.
    /// </summary>
    /// <param name="newSize">The size to be set.</param>
    /// <returns>If the size is successfully set, the method should return S_OK.</returns>
    [PreserveSig]
    HRESULT SetSize(UInt64 newSize);
}

/// <summary>
/// Methods called when stream is finishing
/// </summary>
[Guid("23170F69-40C1-278A-0000-000300070000")]
public interface IOutStreamFinish : IUnknown
{
    /// <summary>
    /// Method called when stream is finishing.
    /// </summary>
    HRESULT OutStreamFinish();
}

/// <summary>
/// [Native Delegate] Method called when stream is finishing
/// </summary>
/// <param name="outStreamFinish">The address of the interface.</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IOutStreamFinish_OutStreamFinish(IntPtr outStreamFinish);

/// <summary>
/// [Native Delegate] Method to set the position in the steam
/// </summary>
/// <param name="outStream">The address of the interface.</param>
/// <param name="offset">The number of bytes from seekOrigin. The offset can be positive or negative.
/// <para>Some values can be offset to achieve a certain result. For example, using STREAM_SEEK_CUR, and setting offset to 0 will notify the stream object of current location in the stream.</para></param>
/// <param name="seekOrigin">The starting offset of the seek. For possible values, see STREAM_SEEK.
/// <para>Initially, the "current position" pointer is set to the beginning of the stream when it is opened, so STREAM_SEEK_CUR is meaningful only for every operation except the first.</para></param>
/// <param name="newPosition">Address of 64-bit unsigned integer to receive the seek pointer's new value.</param>
/// <returns>If the seek is successful, the method should return S_OK; otherwise, an error code returned.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IOutStream_Seek(IntPtr outStream, Int64 offset, UInt32 seekOrigin, IntPtr newPosition);

/// <summary>
/// [Native Delegate] Method to set the size of the given stream.
/// </summary>
/// <param name="outStream">The address of the interface.</param>
/// <param name="newSize">Stream size to set</param>
/// <returns>If the size is successfully set, the method should return S_OK.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IOutStream_SetSize(IntPtr outStream, UInt64 newSize);
