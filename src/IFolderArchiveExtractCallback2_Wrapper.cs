using P7ZipSharp;

namespace P7ZipSharp
{
    /// <summary>
    /// The name is marshalled as a UTF-32 string for the duration of the call only.
    /// </summary>
    public class IFolderArchiveExtractCallback2_Wrapper : IUnknown_Wrapper, IFolderArchiveExtractCallback2
    {
        private IFolderArchiveExtractCallback2_ReportExtractResult _reportExtractResult;

        public IFolderArchiveExtractCallback2_Wrapper(System.IntPtr thisPtr)
            : base(thisPtr, 1) // IFolderArchiveExtractCallback2 has 1 method: ReportExtractResult
        {
            _reportExtractResult = GetInterfaceMethod<IFolderArchiveExtractCallback2_ReportExtractResult>(0);
        }

        public HRESULT ReportExtractResult(int opRes,
            int encrypted,
            string name)
        {
            return _reportExtractResult(ThisPtr, opRes, encrypted, name);
        }
    }
}
