/*
 * Reports progress to a native object. SetTotal passes the total as a 64-bit value, while
 * SetCompleted passes completeValue as a raw pointer rather than a number. Both return the native
 * HRESULT unchanged.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IProgress_Wrapper : IUnknown_Wrapper, IProgress
    {
        private IProgress_SetTotal _setTotal;
        private IProgress_SetCompleted _setCompleted;

        public IProgress_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 2) // IProgress has 2 methods: SetTotal, SetCompleted
        {
            _setTotal = GetInterfaceMethod<IProgress_SetTotal>(0);
            _setCompleted = GetInterfaceMethod<IProgress_SetCompleted>(1);
        }

        public HRESULT SetTotal(ulong total)
        {
            return _setTotal(ThisPtr, total);
        }

        public HRESULT SetCompleted(System.IntPtr completeValue)
        {
            return _setCompleted(ThisPtr, completeValue);
        }
    }
}
