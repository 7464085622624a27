/*
 * 16-byte PROPVARIANT layout with the type tag at offset 0 and a value union at offset 8.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[StructLayout(LayoutKind.Explicit, Size = 16, Pack = 8)]
public struct M2U_PROPVARIANT
{
    [FieldOffset(0)]
    public VARTYPE vt;
    [FieldOffset(2)]
    public Byte wReserved1;
    [FieldOffset(3)]
    public Byte wReserved2;
    [FieldOffset(4)]
    public UInt32 wReserved3;
    /// <summary>
    /// ulVal, bstrVal and unionMember overlap, so writing one overwrites the others.
    /// </summary>
    [FieldOffset(8)]
    public UInt32 ulVal;

    [FieldOffset(8)]
    public IntPtr bstrVal;
    [FieldOffset(8)]
    public UInt64 unionMember;
}
