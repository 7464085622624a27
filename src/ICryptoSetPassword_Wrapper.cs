/*
 * Passes password bytes to a native object's first interface method along with an explicit size.
 * That size is forwarded without being checked against the array's length.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICryptoSetPassword_Wrapper : IUnknown_Wrapper, ICryptoSetPassword
    {
        private ICryptoSetPassword_CryptoSetPassword _cryptoSetPassword;

        public ICryptoSetPassword_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICryptoSetPassword has 1 method: CryptoSetPassword
        {
            _cryptoSetPassword = GetInterfaceMethod<ICryptoSetPassword_CryptoSetPassword>(0);
        }

        public HRESULT CryptoSetPassword(byte[] data, uint size)
        {
            return _cryptoSetPassword(ThisPtr, data, size);
        }
    }
}
