using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// A stream's file properties as IStreamGetProps2.GetProps2 returns them in one structure.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CStreamFileProps
{
    public UInt64 Size;
    public UInt64 VolID;
    public UInt64 FileID_Low;
    public UInt64 FileID_High;
    public UInt32 NumLinks;
    public UInt32 Attrib;
    public FILETIME CTime;
    public FILETIME ATime;
    public FILETIME MTime;
}
