/*
 * Drives a native filter whose Init and Filter are bound to the first two interface slots. Init
 * returns the native HRESULT, and Filter returns the native uint result for the given buffer
 * pointer and size.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICompressFilter_Wrapper : IUnknown_Wrapper, ICompressFilter
    {
        private ICompressFilter_Init _init;
        private ICompressFilter_Filter _filter;

        public ICompressFilter_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 2) // ICompressFilter has 2 methods: Init and Filter
        {
            _init = GetInterfaceMethod<ICompressFilter_Init>(0);
            _filter = GetInterfaceMethod<ICompressFilter_Filter>(1);
        }

        public HRESULT Init()
        {
            return _init(ThisPtr);
        }

        public uint Filter(System.IntPtr data, uint size)
        {
            return _filter(ThisPtr, data, size);
        }
    }
}
