using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// The LARGE_INTEGER structure is a 64-bit signed integer value.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct LARGE_INTEGER
{
    /// <summary>
    /// The 64-bit signed integer value.
    /// </summary>
    public Int64 QuadPart;
}
