/*
 * Calls the single KeepModeForNextOpen method of a native object, taken from the first interface
 * slot of its vtable, passing only the stored object pointer and returning the native HRESULT.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IArchiveKeepModeForNextOpen_Wrapper : IUnknown_Wrapper, IArchiveKeepModeForNextOpen
    {
        private IArchiveKeepModeForNextOpen_KeepModeForNextOpen _keepModeForNextOpen;

        public IArchiveKeepModeForNextOpen_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // IArchiveKeepModeForNextOpen has 1 method: KeepModeForNextOpen
        {
            _keepModeForNextOpen = GetInterfaceMethod<IArchiveKeepModeForNextOpen_KeepModeForNextOpen>(0);
        }

        public HRESULT KeepModeForNextOpen()
        {
            return _keepModeForNextOpen(ThisPtr);
        }
    }
}
