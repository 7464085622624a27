/*
 * Exposes a native hasher's four methods, bound to interface slots 0 to 3. Init, Update and Final
 * are void, so there is no status to report from them, while GetDigestSize returns the native
 * value directly.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IHasher_Wrapper : IUnknown_Wrapper, IHasher
    {
        private IHasher_Init _init;
        private IHasher_Update _update;
        private IHasher_Final _final;
        private IHasher_GetDigestSize _getDigestSize;

        public IHasher_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 4) // IHasher has 4 methods: Init, Update, Final, GetDigestSize
        {
            _init = GetInterfaceMethod<IHasher_Init>(0);
            _update = GetInterfaceMethod<IHasher_Update>(1);
            _final = GetInterfaceMethod<IHasher_Final>(2);
            _getDigestSize = GetInterfaceMethod<IHasher_GetDigestSize>(3);
        }

        public void Init()
        {
            _init(ThisPtr);
        }

        public void Update(System.IntPtr data, uint size)
        {
            _update(ThisPtr, data, size);
        }

        /// <summary>
        /// digest is passed as a managed array that the wrapper does not size, so callers can
        /// allocate it from GetDigestSize first.
        /// </summary>
        public void Final(byte[] digest)
        {
            _final(ThisPtr, digest);
        }

        public uint GetDigestSize()
        {
            return _getDigestSize(ThisPtr);
        }
    }
}
