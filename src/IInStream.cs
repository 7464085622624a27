using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Methods to read and set position in a sequential input stream
/// </summary>
[Guid("23170F69-40C1-278A-0000-000300030000")]
public interface IInStream : ISequentialInStream
{
    /// <summary>
    /// newPosition is the address of a 64-bit value that receives the new position. seekOrigin
    /// takes STREAM_SEEK values.
    /// </summary>
    HRESULT Seek(Int64 offset, UInt32 seekOrigin, IntPtr newPosition);
}

/// <summary>
/// [Native Delegate] Method to set the position in the steam
/// </summary>
/// <param name="inStream">The address of the interface.</param>
/// <param name="offset">The number of bytes from seekOrigin. The offset can be positive or negative.
/// <para>Some values can be offset to achieve a certain result. For example, using STREAM_SEEK_CUR, and setting offset to 0 will notify the stream object of current location in the stream.</para></param>
/// <param name="seekOrigin">The starting offset of the seek. For possible values, see STREAM_SEEK.
/// <para>Initially, the "current position" pointer is set to the beginning of the stream when it is opened, so STREAM_SEEK_CUR is meaningful only for every operation except the first.</para></param>
/// <param name="newPosition">Address of 64-bit unsigned integer to receive the seek pointer's new value.</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IInStream_Seek(IntPtr inStream, Int64 offset, UInt32 seekOrigin, IntPtr newPosition);
