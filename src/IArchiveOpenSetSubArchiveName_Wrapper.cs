/*
 * Wraps one native method that takes a name pointer, and does no string marshalling of its own.
 * name must already point to memory in the form the native side reads, and that memory must stay
 * valid for the call.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class IArchiveOpenSetSubArchiveName_Wrapper : IUnknown_Wrapper, IArchiveOpenSetSubArchiveName
    {
        private IArchiveOpenSetSubArchiveName_SetSubArchiveName _setSubArchiveName;

        public IArchiveOpenSetSubArchiveName_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // IArchiveOpenSetSubArchiveName has 1 method: SetSubArchiveName
        {
            _setSubArchiveName = GetInterfaceMethod<IArchiveOpenSetSubArchiveName_SetSubArchiveName>(0);
        }

        public HRESULT SetSubArchiveName(System.IntPtr name)
        {
            return _setSubArchiveName(ThisPtr, name);
        }
    }
}
