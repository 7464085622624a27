/*
 * Reports compression ratio progress to a native object. SetRatioInfo hands both size pointers to
 * the first interface method unchanged and returns its HRESULT.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICompressProgressInfo_Wrapper : IUnknown_Wrapper, ICompressProgressInfo
    {
        private ICompressProgressInfo_SetRatioInfo _setRatioInfo;

        public ICompressProgressInfo_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICompressProgressInfo has 1 method: SetRatioInfo
        {
            _setRatioInfo = GetInterfaceMethod<ICompressProgressInfo_SetRatioInfo>(0);
        }

        public HRESULT SetRatioInfo(System.IntPtr inSize, System.IntPtr outSize)
        {
            return _setRatioInfo(ThisPtr, inSize, outSize);
        }
    }
}
