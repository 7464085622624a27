using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Contains the structure of SYSTEMTIME
/// </summary>
[StructLayout(LayoutKind.Explicit, Pack = 2, Size = 16)]
public struct SYSTEMTIME
{
    /// <summary>
    /// The year.
    /// </summary>
    [FieldOffset(0)]
    public ushort wYear;

    /// <summary>
    /// The month
    /// </summary>
    [FieldOffset(2)]
    public ushort wMonth;

    /// <summary>
    /// The day of week
    /// </summary>
    [FieldOffset(4)]
    public ushort wDayOfWeek;

    /// <summary>
    /// The day of month
    /// </summary>
    [FieldOffset(6)]
    public ushort wDay;

    /// <summary>
    /// The hour
    /// </summary>
    [FieldOffset(8)]
    public ushort wHour;

    /// <summary>
    /// The minute
    /// </summary>
    [FieldOffset(10)]
    public ushort wMinute;

    /// <summary>
    /// The second
    /// </summary>
    [FieldOffset(12)]
    public ushort wSecond;

    /// <summary>
    /// The millisecond
    /// </summary>
    [FieldOffset(14)]
    public ushort wMilliseconds;
}
