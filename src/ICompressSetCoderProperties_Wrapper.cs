/*
 * Sends coder settings to a native object as parallel arrays, where propIDs[i] pairs with
 * props[i]. The native call receives numProps as the count, not the length of either array.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICompressSetCoderProperties_Wrapper : IUnknown_Wrapper, ICompressSetCoderProperties
    {
        private ICompressSetCoderProperties_SetCoderProperties _setCoderProperties;

        public ICompressSetCoderProperties_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICompressSetCoderProperties has 1 method: SetCoderProperties
        {
            _setCoderProperties = GetInterfaceMethod<ICompressSetCoderProperties_SetCoderProperties>(0);
        }

        public HRESULT SetCoderProperties(uint[] propIDs,
            U2M_PROPVARIANT[] props,
            uint numProps)
        {
            return _setCoderProperties(ThisPtr, propIDs, props, numProps);
        }
    }
}
