/*
 * Gives managed code the native archive reader's ten methods, which the constructor resolves from
 * interface slots 0 to 9 in declaration order. The methods cover opening and closing, item counts,
 * per-item and archive-wide property values and their descriptions, and extraction by index. The
 * wrapper enforces no call order: each method only forwards to its native function with the stored
 * object pointer and returns the resulting HRESULT.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IInArchive_Wrapper : IUnknown_Wrapper, IInArchive
    {
        private IInArchive_Open _open;
        private IInArchive_Close _close;
        private IInArchive_GetNumberOfItems _getNumberOfItems;
        private IInArchive_GetProperty_U2M _getProperty;
        private IInArchive_Extract _extract;
        private IInArchive_GetArchiveProperty_U2M _getArchiveProperty;
        private IInArchive_GetNumberOfProperties _getNumberOfProperties;
        private IInArchive_GetPropertyInfo _getPropertyInfo;
        private IInArchive_GetNumberOfArchiveProperties _getNumberOfArchiveProperties;
        private IInArchive_GetArchivePropertyInfo _getArchivePropertyInfo;

        /// <summary>
        /// On the first wrapper created, the layout detector checks only the first three of these
        /// ten slots. Every later slot is validated solely by the 64 KB address test in
        /// GetInterfaceMethod, which yields a null delegate when that test fails.
        /// </summary>
        public IInArchive_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 10) // IInArchive has 10 methods
        {
            _open = GetInterfaceMethod<IInArchive_Open>(0);
            _close = GetInterfaceMethod<IInArchive_Close>(1);
            _getNumberOfItems = GetInterfaceMethod<IInArchive_GetNumberOfItems>(2);
            // Slot 3 sits at absolute vtable index 3 + 0 + 3 = 6 when the detected destructor
            // offset is 0, or 3 + 2 + 3 = 8 when it is 2.
            _getProperty = GetInterfaceMethod<IInArchive_GetProperty_U2M>(3);
            _extract = GetInterfaceMethod<IInArchive_Extract>(4);
            _getArchiveProperty = GetInterfaceMethod<IInArchive_GetArchiveProperty_U2M>(5);
            _getNumberOfProperties = GetInterfaceMethod<IInArchive_GetNumberOfProperties>(6);
            _getPropertyInfo = GetInterfaceMethod<IInArchive_GetPropertyInfo>(7);
            _getNumberOfArchiveProperties = GetInterfaceMethod<IInArchive_GetNumberOfArchiveProperties>(8);
            _getArchivePropertyInfo = GetInterfaceMethod<IInArchive_GetArchivePropertyInfo>(9);
        }

        /// <summary>
        /// maxCheckStartPosition and openCallback are raw pointers, so IntPtr.Zero reaches the
        /// native side unchanged.
        /// </summary>
        public HRESULT Open(System.IntPtr stream, System.IntPtr maxCheckStartPosition, System.IntPtr openCallback)
        {
            return _open(ThisPtr, stream, maxCheckStartPosition, openCallback);
        }

        public HRESULT Close()
        {
            return _close(ThisPtr);
        }

        public HRESULT GetNumberOfItems(out uint numItems)
        {
            return _getNumberOfItems(ThisPtr, out numItems);
        }

        public HRESULT GetProperty(uint index, uint propID, out U2M_PROPVARIANT prop)
        {
            return _getProperty(ThisPtr, index, propID, out prop);
        }

        /// <summary>
        /// numItems is forwarded separately from indices and is not checked against indices.Length
        /// here.
        /// </summary>
        public HRESULT Extract(uint[] indices, uint numItems, int testMode, System.IntPtr extractCallback)
        {
            return _extract(ThisPtr, indices, numItems, testMode, extractCallback);
        }

        public HRESULT GetArchiveProperty(uint propID, out U2M_PROPVARIANT prop)
        {
            return _getArchiveProperty(ThisPtr, propID, out prop);
        }

        public HRESULT GetNumberOfProperties(out uint numProps)
        {
            return _getNumberOfProperties(ThisPtr, out numProps);
        }

        /// <summary>
        /// name comes back as a raw pointer, which the wrapper does not read or free.
        /// </summary>
        public HRESULT GetPropertyInfo(uint index, out System.IntPtr name, out uint propID, out VARTYPE varType)
        {
            return _getPropertyInfo(ThisPtr, index, out name, out propID, out varType);
        }

        public HRESULT GetNumberOfArchiveProperties(out uint numProps)
        {
            return _getNumberOfArchiveProperties(ThisPtr, out numProps);
        }

        public HRESULT GetArchivePropertyInfo(uint index, out System.IntPtr name, out uint propID, out VARTYPE varType)
        {
            return _getArchivePropertyInfo(ThisPtr, index, out name, out propID, out varType);
        }
    }
}
