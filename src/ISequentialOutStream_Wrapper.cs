/*
 * Writes to a native sequential stream. Write hands the buffer pointer and size to the first
 * interface method, and processedSize receives the amount the native side reports as written.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ISequentialOutStream_Wrapper : IUnknown_Wrapper, ISequentialOutStream
    {
        private ISequentialOutStream_Write _write;

        public ISequentialOutStream_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ISequentialOutStream has 1 method: Write
        {
            _write = GetInterfaceMethod<ISequentialOutStream_Write>(0);
        }

        public HRESULT Write(System.IntPtr data, uint size, out uint processedSize)
        {
            return _write(ThisPtr, data, size, out processedSize);
        }
    }
}
