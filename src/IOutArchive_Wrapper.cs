/*
 * Writes archives through a native object. UpdateItems, at interface slot 0, passes the output
 * stream, item count and update callback pointers unchanged. GetFileTimeType, at slot 1, returns
 * the native time-type code through its out parameter.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IOutArchive_Wrapper : IUnknown_Wrapper, IOutArchive
    {
        private IOutArchive_UpdateItems _updateItems;
        private IOutArchive_GetFileTimeType _getFileTimeType;

        public IOutArchive_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 2) // IOutArchive has 2 methods: UpdateItems, GetFileTimeType
        {
            _updateItems = GetInterfaceMethod<IOutArchive_UpdateItems>(0);
            _getFileTimeType = GetInterfaceMethod<IOutArchive_GetFileTimeType>(1);
        }

        public HRESULT UpdateItems(System.IntPtr outStream,
            uint numItems,
            System.IntPtr updateCallback)
        {
            return _updateItems(ThisPtr, outStream, numItems, updateCallback);
        }

        public HRESULT GetFileTimeType(out uint type)
        {
            return _getFileTimeType(ThisPtr, out type);
        }
    }
}
