/*
 * Binds a native extract-to-stream callback whose four methods the constructor resolves from
 * interface slots 0 to 3 in order. Each public method prepends the stored object pointer and
 * returns the native result unchanged. Flag arguments are passed as plain ints rather than bools.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IFolderExtractToStreamCallback_Wrapper : IUnknown_Wrapper, IFolderExtractToStreamCallback
    {
        private IFolderExtractToStreamCallback_UseExtractToStream _useExtractToStream;
        private IFolderExtractToStreamCallback_GetStream7 _getStream7;
        private IFolderExtractToStreamCallback_PrepareOperation7 _prepareOperation7;
        private IFolderExtractToStreamCallback_SetOperationResult7 _setOperationResult7;

        /// <summary>
        /// The count 4 matters only if this is the first wrapper created in the process. In that
        /// case the layout detector checks Math.Min(4, 3) = 3 of these slots.
        /// </summary>
        public IFolderExtractToStreamCallback_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 4) // IFolderExtractToStreamCallback has 4 methods: UseExtractToStream, GetStream7, PrepareOperation7, SetOperationResult7
        {
            _useExtractToStream = GetInterfaceMethod<IFolderExtractToStreamCallback_UseExtractToStream>(0);
            _getStream7 = GetInterfaceMethod<IFolderExtractToStreamCallback_GetStream7>(1);
            _prepareOperation7 = GetInterfaceMethod<IFolderExtractToStreamCallback_PrepareOperation7>(2);
            _setOperationResult7 = GetInterfaceMethod<IFolderExtractToStreamCallback_SetOperationResult7>(3);
        }

        /// <summary>
        /// res is filled by the native side, and the wrapper does not interpret it.
        /// </summary>
        public HRESULT UseExtractToStream(out int res)
        {
            return _useExtractToStream(ThisPtr, out res);
        }

        /// <summary>
        /// name is marshalled as UTF-32 only for this call. The returned outStream and getProp are
        /// raw pointers whose lifetime the wrapper does not manage.
        /// </summary>
        public HRESULT GetStream7(string name,
            int isDir,
            out System.IntPtr outStream,
            int askExtractMode,
            System.IntPtr getProp)
        {
            return _getStream7(ThisPtr, name, isDir, out outStream, askExtractMode, getProp);
        }

        public HRESULT PrepareOperation7(int askExtractMode)
        {
            return _prepareOperation7(ThisPtr, askExtractMode);
        }

        /// <summary>
        /// Both arguments are forwarded as ints, and encrypted is not converted to a bool here.
        /// </summary>
        public HRESULT SetOperationResult7(int resultEOperationResult,
            int encrypted)
        {
            return _setOperationResult7(ThisPtr, resultEOperationResult, encrypted);
        }
    }
}
