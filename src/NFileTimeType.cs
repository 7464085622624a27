/*
 * File time formats: Windows is 0, Unix 1, DOS 2.
 */
namespace P7ZipSharp;

public enum NFileTimeType
{
    kWindows = 0,
    kUnix = 1,
    kDOS = 2
}
