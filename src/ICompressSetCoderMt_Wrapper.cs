/*
 * Sets a native coder's thread count by passing numThreads straight to its first interface method.
 * No range check is made here, so zero or large values reach the native side exactly as given.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICompressSetCoderMt_Wrapper : IUnknown_Wrapper, ICompressSetCoderMt
    {
        private ICompressSetCoderMt_SetNumberOfThreads _setNumberOfThreads;

        public ICompressSetCoderMt_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICompressSetCoderMt has 1 method: SetNumberOfThreads
        {
            _setNumberOfThreads = GetInterfaceMethod<ICompressSetCoderMt_SetNumberOfThreads>(0);
        }

        public HRESULT SetNumberOfThreads(uint numThreads)
        {
            return _setNumberOfThreads(ThisPtr, numThreads);
        }
    }
}
