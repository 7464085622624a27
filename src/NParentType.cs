/*
 * Parent kinds: kDir is 0 and kAltStream is 1.
 */
namespace P7ZipSharp;

public enum NParentType
{
    kDir = 0,
    kAltStream = 1,
}
