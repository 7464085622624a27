/*
 * Passes a codecs-information object pointer to the native object's first interface method. The
 * pointer is forwarded as is, and the wrapper does no reference counting on it.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ISetCompressCodecsInfo_Wrapper : IUnknown_Wrapper, ISetCompressCodecsInfo
    {
        private ISetCompressCodecsInfo_SetCompressCodecsInfo _setCompressCodecsInfo;

        public ISetCompressCodecsInfo_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ISetCompressCodecsInfo has 1 method: SetCompressCodecsInfo
        {
            _setCompressCodecsInfo = GetInterfaceMethod<ISetCompressCodecsInfo_SetCompressCodecsInfo>(0);
        }

        public HRESULT SetCompressCodecsInfo(System.IntPtr compressCodecsInfo)
        {
            return _setCompressCodecsInfo(ThisPtr, compressCodecsInfo);
        }
    }
}
