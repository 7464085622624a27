/*
 * Bit flags with one distinct bit per member, from bit 0 to bit 11, so several combine with
 * bitwise OR.
 */
using System;

namespace P7ZipSharp;

[Flags]
public enum NArcInfoFlags : uint
{
    kKeepName = (1 << 0),
    kAltStreams = (1 << 1),
    kNtSecure = (1 << 2),
    kFindSignature = (1 << 3),
    kMultiSignature = (1 << 4),
    kUseGlobalOffset = (1 << 5),
    kStartOpen = (1 << 6),
    kPureStartOpen = (1 << 7),
    kBackwardOpen = (1 << 8),
    kPreArc = (1 << 9),
    kSymLinks = (1 << 10),
    kHardLinks = (1 << 11),
}
