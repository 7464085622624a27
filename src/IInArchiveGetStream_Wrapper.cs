/*
 * Fetches the stream for the item at index from a native archive's first interface method. The
 * stream comes back as a raw pointer that is neither wrapped nor released here.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IInArchiveGetStream_Wrapper : IUnknown_Wrapper, IInArchiveGetStream
    {
        private IInArchiveGetStream_GetStream _getStream;

        public IInArchiveGetStream_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // IInArchiveGetStream has 1 method: GetStream
        {
            _getStream = GetInterfaceMethod<IInArchiveGetStream_GetStream>(0);
        }

        public HRESULT GetStream(uint index, out System.IntPtr stream)
        {
            return _getStream(ThisPtr, index, out stream);
        }
    }
}
