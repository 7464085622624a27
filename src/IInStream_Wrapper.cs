/*
 * Adds Seek to the sequential input wrapper. Because the base constructor has already bound Read
 * to interface slot 0, Seek is taken from slot 1.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IInStream_Wrapper : ISequentialInStream_Wrapper, IInStream
    {
        private IInStream_Seek _seek;

        public IInStream_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr)
        {
            _seek = GetInterfaceMethod<IInStream_Seek>(1);
        }

        public HRESULT Seek(long offset, uint seekOrigin, System.IntPtr newPosition)
        {
            return _seek(ThisPtr, offset, seekOrigin, newPosition);
        }
    }
}
