/*
 * Binds a native object's two root-property methods: the constructor reads them from the object's
 * vtable by relative slot through the base class. Each method passes the stored object pointer and
 * its arguments straight through and returns the native HRESULT.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IArchiveGetRootProps_Wrapper : IUnknown_Wrapper, IArchiveGetRootProps
    {
        private IArchiveGetRootProps_GetRootProp_U2M _getRootProp;
        private IArchiveGetRootProps_GetRootRawProp _getRootRawProp;

        public IArchiveGetRootProps_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 2) // IArchiveGetRootProps has 2 methods: GetRootProp and GetRootRawProp
        {
            _getRootProp = GetInterfaceMethod<IArchiveGetRootProps_GetRootProp_U2M>(0);
            // Slot 1 sits right after GetRootProp, at absolute vtable index 4 when the detected
            // destructor offset is 0, or 6 when it is 2.
            _getRootRawProp = GetInterfaceMethod<IArchiveGetRootProps_GetRootRawProp>(1);
        }

        public HRESULT GetRootProp(uint propID, out U2M_PROPVARIANT value)
        {
            return _getRootProp(ThisPtr, propID, out value);
        }

        public HRESULT GetRootRawProp(uint propID, out System.IntPtr data, out uint dataSize, out uint propType)
        {
            return _getRootRawProp(ThisPtr, propID, out data, out dataSize, out propType);
        }
    }
}
