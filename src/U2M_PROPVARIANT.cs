/*
 * 16-byte PROPVARIANT layout used as the out value of property queries: vt at offset 0 selects
 * which of the overlapping members at offset 8 holds the value, and reading any other member gives
 * reinterpreted bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// A union between various scalar types, used primarily for OLE Automation
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 16, Pack = 8)]
public struct U2M_PROPVARIANT
{
    /// <summary>
    /// The value type.
    /// </summary>
    [FieldOffset(0)]
    public VARTYPE vt;
    /// <summary>
    /// Offsets 2 to 7 are reserved padding so the value union starts at offset 8.
    /// </summary>
    [FieldOffset(2)]
    public Byte wReserved1;
    [FieldOffset(3)]
    public Byte wReserved2;
    [FieldOffset(4)]
    public UInt32 wReserved3;
    [FieldOffset(8)]
    public char cVal;
    [FieldOffset(8)]
    public Byte bVal;
    [FieldOffset(8)]
    public Int16 iVal;
    [FieldOffset(8)]
    public UInt16 uiVal;
    [FieldOffset(8)]
    public Int32 lVal;
    [FieldOffset(8)]
    public UInt32 ulVal;
    /// <summary>
    /// hVal, uhVal and filetime each span 8 bytes from offset 8, filling the 16-byte size.
    /// </summary>
    [FieldOffset(8)]
    public LARGE_INTEGER hVal;
    [FieldOffset(8)]
    public ULARGE_INTEGER uhVal;
    [FieldOffset(8)]
    public Int16 boolVal;
    [FieldOffset(8)]
    public Int32 scode;
    [FieldOffset(8)]
    public FILETIME filetime;
    /// <summary>
    /// bstrVal is only a raw pointer; the string it points to is read separately.
    /// </summary>
    [FieldOffset(8)]
    public IntPtr bstrVal;
}
