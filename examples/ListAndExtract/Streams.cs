using System;
using System.IO;
using System.Runtime.InteropServices;

namespace P7ZipSharp.Example;

/// <summary>
/// A managed stream that the engine reads and seeks, and asks for its size.
/// </summary>
public class InStream : CUnknown<IInStream, ISequentialInStream, IStreamGetSize, IInStream, IInStream, IInStream, IInStream>, IInStream, IStreamGetSize
{
    private readonly Stream _stream;

    public InStream(byte[] data) : this(new MemoryStream(data)) { }

    public InStream(Stream stream)
    {
        _stream = stream;
    }

    public HRESULT Read(IntPtr data, uint size, out uint processedSize)
    {
        var buffer = new byte[size];
        processedSize = (uint)_stream.Read(buffer, 0, (int)size);
        Marshal.Copy(buffer, 0, data, (int)processedSize);
        return HRESULT.S_OK;
    }

    public HRESULT Seek(long offset, uint seekOrigin, IntPtr newPosition) => Seek(_stream, offset, seekOrigin, newPosition);

    /// <summary>
    /// Seeks the stream as the engine asks, and writes the new position where it asks for it.
    /// </summary>
    public static HRESULT Seek(Stream stream, long offset, uint seekOrigin, IntPtr newPosition)
    {
        long position = stream.Seek(offset, (SeekOrigin)seekOrigin);
        if (newPosition != IntPtr.Zero)
            Marshal.WriteInt64(newPosition, position);
        return HRESULT.S_OK;
    }

    public HRESULT GetSize(out ulong size)
    {
        size = (ulong)_stream.Length;
        return HRESULT.S_OK;
    }
}

/// <summary>
/// A managed stream that the engine writes, seeks and sizes. Its data goes to the stream given.
/// </summary>
public class OutStream : CUnknown<IOutStream, ISequentialOutStream, IOutStream, IOutStream, IOutStream, IOutStream, IOutStream>, IOutStream
{
    public readonly Stream Stream;

    public OutStream(Stream stream)
    {
        Stream = stream;
    }

    public HRESULT Write(IntPtr data, uint size, out uint processedSize)
    {
        var buffer = new byte[size];
        Marshal.Copy(data, buffer, 0, (int)size);
        Stream.Write(buffer, 0, (int)size);
        processedSize = size;
        return HRESULT.S_OK;
    }

    public HRESULT Seek(long offset, uint seekOrigin, IntPtr newPosition) => InStream.Seek(Stream, offset, seekOrigin, newPosition);

    public HRESULT SetSize(ulong newSize)
    {
        Stream.SetLength((long)newSize);
        return HRESULT.S_OK;
    }
}
