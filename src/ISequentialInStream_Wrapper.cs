/*
 * Reads from a native sequential stream. Read hands the buffer pointer and requested size to the
 * first interface method, and processedSize receives the count the native side reports.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ISequentialInStream_Wrapper : IUnknown_Wrapper, ISequentialInStream
    {
        private ISequentialInStream_Read _read;

        public ISequentialInStream_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ISequentialInStream has 1 method: Read
        {
            _read = GetInterfaceMethod<ISequentialInStream_Read>(0);
        }

        public HRESULT Read(System.IntPtr data, uint size, out uint processedSize)
        {
            return _read(ThisPtr, data, size, out processedSize);
        }
    }
}
