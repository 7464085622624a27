using System;

namespace P7ZipSharp
{
    // WARNING: Not for direct use, use ToInterface extension method on IntPtr.
    public class IArchiveAllowTail_Wrapper : IUnknown_Wrapper, IArchiveAllowTail
    {
        private IArchiveAllowTail_AllowTail _allowTail;
        /// <summary>
        /// The second base argument is the number of methods this interface adds after IUnknown;
        /// here AllowTail is the only one.
        /// </summary>
        public IArchiveAllowTail_Wrapper(IntPtr thisPtr) : base(thisPtr, 1)
        {
            // Slot indices count from the first method after the base interface methods, so index
            // 0 is AllowTail.
            _allowTail = GetInterfaceMethod<IArchiveAllowTail_AllowTail>(0);  // 0 is first method, see IArchiveAllowTail
        }

        public HRESULT AllowTail(Int32 allowTail)
        {
            return _allowTail(ThisPtr, allowTail);
        }
    }

    // WARNING: Not for direct use, use ToInterface extension method on IntPtr.
    public class IArchiveExtractCallback_Wrapper : IProgress_Wrapper, IArchiveExtractCallback
    {
        private IArchiveExtractCallback_GetStream _getStream;
        private IArchiveExtractCallback_PrepareOperation _prepareOperation;
        private IArchiveExtractCallback_SetOperationResult _setOperationResult;

        public IArchiveExtractCallback_Wrapper(IntPtr thisPtr) : base(thisPtr)
        {
            // The base here is IProgress with SetTotal and SetCompleted, so this interface's own
            // methods start at slot 2.
            _getStream = GetInterfaceMethod<IArchiveExtractCallback_GetStream>(2 + 0);  // 2 is number of methods of base interface, 0 is first method, see IArchiveExtractCallback
            _prepareOperation = GetInterfaceMethod<IArchiveExtractCallback_PrepareOperation>(2 + 1);  // 2 is number of methods of base interface, 1 is second method, see IArchiveExtractCallback
            _setOperationResult = GetInterfaceMethod<IArchiveExtractCallback_SetOperationResult>(2 + 2);  // 2 is number of methods of base interface, 2 is third method, see IArchiveExtractCallback
        }

        public HRESULT GetStream(UInt32 index, out IntPtr outStream, Int32 askExtractMode)
        {
            // The stream comes back as a raw interface pointer; turning it into a typed object is
            // left to the caller, for example through ToInterface.
            return _getStream(ThisPtr, index, out outStream, askExtractMode);
        }

        public HRESULT PrepareOperation(Int32 askExtractMode)
        {
            return _prepareOperation(ThisPtr, askExtractMode);
        }

        public HRESULT SetOperationResult(Int32 opRes)
        {
            return _setOperationResult(ThisPtr, opRes);
        }
    }

    // WARNING: Not for direct use, use ToInterface extension method on IntPtr.
    public class IArchiveGetRawProps_Wrapper : IUnknown_Wrapper, IArchiveGetRawProps
    {
        private IArchiveGetRawProps_GetParent _getParent;
        private IArchiveGetRawProps_GetRawProp _getRawProp;
        private IArchiveGetRawProps_GetNumRawProps _getNumRawProps;
        private IArchiveGetRawProps_GetRawPropInfo _getRawPropInfo;
        /// <summary>
        /// IArchiveGetRawProps derives directly from IUnknown, so its four methods sit at indices 0
        /// to 3 with no base offset.
        /// </summary>
        public IArchiveGetRawProps_Wrapper(IntPtr thisPtr) : base(thisPtr, 4)
        {
            _getParent = GetInterfaceMethod<IArchiveGetRawProps_GetParent>(0);          // 0 is first method, see IArchiveGetRawProps
            _getRawProp = GetInterfaceMethod<IArchiveGetRawProps_GetRawProp>(1);        // 1 is second method, see IArchiveGetRawProps
            _getNumRawProps = GetInterfaceMethod<IArchiveGetRawProps_GetNumRawProps>(2);// 2 is third method, see IArchiveGetRawProps
            _getRawPropInfo = GetInterfaceMethod<IArchiveGetRawProps_GetRawPropInfo>(3);// 3 is fourth method, see IArchiveGetRawProps
        }

        public HRESULT GetParent(UInt32 index, out UInt32 parent, out UInt32 parentType)
        {
            return _getParent(ThisPtr, index, out parent, out parentType);
        }

        /// <summary>
        /// The data pointer and dataSize describe memory owned by the native side; the wrapper does
        /// no copying.
        /// </summary>
        public HRESULT GetRawProp(UInt32 index, UInt32 propID, out IntPtr data, out UInt32 dataSize, out UInt32 propType)
        {
            return _getRawProp(ThisPtr, index, propID, out data, out dataSize, out propType);
        }

        public HRESULT GetNumRawProps(out UInt32 numProps)
        {
            return _getNumRawProps(ThisPtr, out numProps);
        }

        public HRESULT GetRawPropInfo(UInt32 index, out IntPtr name, out UInt32 propID)
        {
            return _getRawPropInfo(ThisPtr, index, out name, out propID);
        }
    }
}
