namespace P7ZipSharp;

/// <summary>
/// The 32-bit result code that every native method returns. Negative values are failures.
/// </summary>
public enum HRESULT : int
{
    S_OK = 0,
    /// <summary>
    /// Success with a negative answer; IInArchive.Open returns it for a stream of another format.
    /// </summary>
    S_FALSE = 1,
    E_NOTIMPL = unchecked((int)0x80004001),
    E_NOINTERFACE = unchecked((int)0x80004002),
    DISP_E_MEMBERNOTFOUND = unchecked((int)0x80020003),
    E_INVALIDARG = unchecked((int)0x80070057),
}
