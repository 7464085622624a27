/*
 * Forwards a single-stream Code call to a native coder's first interface method. All five
 * pointers, including inSize and outSize, are passed through without any managed check.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICompressCoder_Wrapper : IUnknown_Wrapper, ICompressCoder
    {
        private ICompressCoder_Code _code;

        public ICompressCoder_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICompressCoder has 1 method: Code
        {
            _code = GetInterfaceMethod<ICompressCoder_Code>(0);
        }

        public HRESULT Code(System.IntPtr inStream,
            System.IntPtr outStream,
            System.IntPtr inSize,
            System.IntPtr outSize,
            System.IntPtr progress)
        {
            return _code(ThisPtr, inStream, outStream, inSize, outSize, progress);
        }
    }
}
