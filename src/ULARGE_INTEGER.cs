using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// The ULARGE_INTEGER structure is a 64-bit unsigned integer value.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct ULARGE_INTEGER
{
    /// <summary>
    /// The unsigned 64-bit integer value.
    /// </summary>
    public UInt64 QuadPart;
}
