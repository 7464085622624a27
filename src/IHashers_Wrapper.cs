/*
 * Enumerates and creates native hashers. GetNumHashers returns the count and GetHasherProp reads a
 * property of the hasher at an index. CreateHasher returns a raw native pointer that this wrapper
 * neither wraps nor releases.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IHashers_Wrapper : IUnknown_Wrapper, IHashers
    {
        private IHashers_GetNumHashers _getNumHashers;
        private IHashers_GetHasherProp _getHasherProp;
        private IHashers_CreateHasher _createHasher;

        public IHashers_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 3) // IHashers has 3 methods: GetNumHashers, GetHasherProp, CreateHasher
        {
            _getNumHashers = GetInterfaceMethod<IHashers_GetNumHashers>(0);
            _getHasherProp = GetInterfaceMethod<IHashers_GetHasherProp>(1);
            _createHasher = GetInterfaceMethod<IHashers_CreateHasher>(2);
        }

        public uint GetNumHashers()
        {
            return _getNumHashers(ThisPtr);
        }

        /// <summary>
        /// prop is passed by ref rather than out, so the caller's value is marshalled in before the
        /// native call fills it.
        /// </summary>
        public HRESULT GetHasherProp(uint index, uint propID, ref U2M_PROPVARIANT prop)
        {
            return _getHasherProp(ThisPtr, index, propID, ref prop);
        }

        public HRESULT CreateHasher(uint index, out System.IntPtr hasher)
        {
            return _createHasher(ThisPtr, index, out hasher);
        }
    }
}
