/*
 * Calls back into a native volume-open callback object. Two delegates are resolved once in the
 * constructor from consecutive interface slots, and GetProperty and GetStream forward to them with
 * the stored object pointer.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IArchiveOpenVolumeCallback_Wrapper : IUnknown_Wrapper, IArchiveOpenVolumeCallback
    {
        private IArchiveOpenVolumeCallback_GetProperty_U2M _getProperty;
        private IArchiveOpenVolumeCallback_GetStream _getStream;

        public IArchiveOpenVolumeCallback_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 2) // IArchiveOpenVolumeCallback has 2 methods: GetProperty and GetStream
        {
            _getProperty = GetInterfaceMethod<IArchiveOpenVolumeCallback_GetProperty_U2M>(0);
            _getStream = GetInterfaceMethod<IArchiveOpenVolumeCallback_GetStream>(1);
        }

        public HRESULT GetProperty(uint propID, out U2M_PROPVARIANT value)
        {
            return _getProperty(ThisPtr, propID, out value);
        }

        /// <summary>
        /// The wrapper neither copies name nor calls AddRef on the inStream pointer it returns.
        /// </summary>
        public HRESULT GetStream(System.IntPtr name, out System.IntPtr inStream)
        {
            return _getStream(ThisPtr, name, out inStream);
        }
    }
}
