using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// A time as 100-nanosecond intervals since 1601-01-01 UTC, in two 32-bit halves, low first.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct FILETIME
{
    public UInt32 dwLowDateTime;
    public UInt32 dwHighDateTime;
}
