/*
 * Forwards OpenSeq to the native object's first interface method, passing the object pointer and
 * the caller's stream pointer unchanged and returning the native HRESULT.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IArchiveOpenSeq_Wrapper : IUnknown_Wrapper, IArchiveOpenSeq
    {
        private IArchiveOpenSeq_OpenSeq _openSeq;

        public IArchiveOpenSeq_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // IArchiveOpenSeq has 1 method: OpenSeq
        {
            _openSeq = GetInterfaceMethod<IArchiveOpenSeq_OpenSeq>(0);
        }

        public HRESULT OpenSeq(System.IntPtr stream)
        {
            return _openSeq(ThisPtr, stream);
        }
    }
}
