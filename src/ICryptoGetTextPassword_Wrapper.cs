/*
 * Requests a password from a native callback object. The native side fills the out pointer, which
 * the wrapper returns as a raw IntPtr without reading or freeing the text.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICryptoGetTextPassword_Wrapper : IUnknown_Wrapper, ICryptoGetTextPassword
    {
        private ICryptoGetTextPassword_CryptoGetTextPassword _cryptoGetTextPassword;

        public ICryptoGetTextPassword_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICryptoGetTextPassword has 1 method: CryptoGetTextPassword
        {
            _cryptoGetTextPassword = GetInterfaceMethod<ICryptoGetTextPassword_CryptoGetTextPassword>(0);
        }

        public HRESULT CryptoGetTextPassword(out System.IntPtr password)
        {
            return _cryptoGetTextPassword(ThisPtr, out password);
        }
    }
}
