/*
 * Forwards a multi-stream Code call to a native coder. The managed arrays of stream and size
 * pointers go, with their counts, straight to the native function resolved from the first
 * interface slot.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICompressCoder2_Wrapper : IUnknown_Wrapper, ICompressCoder2
    {
        private ICompressCoder2_Code _code;

        public ICompressCoder2_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICompressCoder2 has 1 method: Code
        {
            _code = GetInterfaceMethod<ICompressCoder2_Code>(0);
        }

        public HRESULT Code(System.IntPtr[] inStreams,
            System.IntPtr[] inSizes,
            uint numInStreams,
            System.IntPtr[] outStreams,
            System.IntPtr[] outSizes,
            uint numOutStreams,
            System.IntPtr progress)
        {
            // numInStreams and numOutStreams are passed exactly as given and are not checked
            // against the array lengths here.
            return _code(ThisPtr, inStreams, inSizes, numInStreams,
                        outStreams, outSizes, numOutStreams, progress);
        }
    }
}
