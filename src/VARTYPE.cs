namespace P7ZipSharp;

/// <summary>
/// The 16-bit type tag of a PROPVARIANT; it tells which field of the value union is valid.
/// </summary>
public enum VARTYPE : ushort
{
    VT_BSTR = 8,
    VT_BOOL = 11,
    VT_UI4 = 19,
    VT_UI8 = 21,
    VT_FILETIME = 64,
}
