/*
 * Hands key and initialization-vector bytes to a native crypto object, with SetKey using interface
 * slot 0 and SetInitVector slot 1. Each passes the managed array with an explicit size that is
 * never compared with the array's Length.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICryptoProperties_Wrapper : IUnknown_Wrapper, ICryptoProperties
    {
        private ICryptoProperties_SetKey _setKey;
        private ICryptoProperties_SetInitVector _setInitVector;

        public ICryptoProperties_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 2) // ICryptoProperties has 2 methods: SetKey, SetInitVector
        {
            _setKey = GetInterfaceMethod<ICryptoProperties_SetKey>(0);
            _setInitVector = GetInterfaceMethod<ICryptoProperties_SetInitVector>(1);
        }

        public HRESULT SetKey(byte[] data, uint size)
        {
            return _setKey(ThisPtr, data, size);
        }

        public HRESULT SetInitVector(byte[] data, uint size)
        {
            return _setInitVector(ThisPtr, data, size);
        }
    }
}
