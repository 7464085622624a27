/*
 * Passes a decoder property blob to the native object's first interface method. data is a raw
 * pointer and size is its length, and neither is validated before the call.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICompressSetDecoderProperties2_Wrapper : IUnknown_Wrapper, ICompressSetDecoderProperties2
    {
        private ICompressSetDecoderProperties2_SetDecoderProperties2 _setDecoderProperties2;

        public ICompressSetDecoderProperties2_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICompressSetDecoderProperties2 has 1 method: SetDecoderProperties2
        {
            _setDecoderProperties2 = GetInterfaceMethod<ICompressSetDecoderProperties2_SetDecoderProperties2>(0);
        }

        public HRESULT SetDecoderProperties2(System.IntPtr data, uint size)
        {
            return _setDecoderProperties2(ThisPtr, data, size);
        }
    }
}
