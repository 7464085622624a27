/*
 * Asks a native coder to write its properties into the given output stream pointer. The call is
 * forwarded through the first interface slot, and the native HRESULT is returned unchanged.
 */
using P7ZipSharp;

namespace P7ZipSharp
{
    public class ICompressWriteCoderProperties_Wrapper : IUnknown_Wrapper, ICompressWriteCoderProperties
    {
        private ICompressWriteCoderProperties_WriteCoderProperties _writeCoderProperties;

        public ICompressWriteCoderProperties_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // ICompressWriteCoderProperties has 1 method: WriteCoderProperties
        {
            _writeCoderProperties = GetInterfaceMethod<ICompressWriteCoderProperties_WriteCoderProperties>(0);
        }

        public HRESULT WriteCoderProperties(System.IntPtr outStream)
        {
            return _writeCoderProperties(ThisPtr, outStream);
        }
    }
}
