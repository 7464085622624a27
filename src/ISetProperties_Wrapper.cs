using P7ZipSharp;

namespace P7ZipSharp
{
    /// <summary>
    /// names and values are parallel. names is marshalled as an array of the engine's UTF-32
    /// string pointers, valid only during the call.
    /// </summary>
    public class ISetProperties_Wrapper : IUnknown_Wrapper, ISetProperties
    {
        private ISetProperties_SetProperties_M2U _setProperties;

        public ISetProperties_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ISetProperties has 1 method: SetProperties
        {
            _setProperties = GetInterfaceMethod<ISetProperties_SetProperties_M2U>(0);
        }

        public HRESULT SetProperties(string[] names,
            M2U_PROPVARIANT[] values,
            uint numProps)
        {
            return _setProperties(ThisPtr, names, values, numProps);
        }
    }
}
