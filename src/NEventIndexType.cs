/*
 * Index kinds numbered 0 to 3, with kNoIndex meaning no index.
 */
namespace P7ZipSharp;

public enum NEventIndexType
{
    kNoIndex = 0,
    kInArcIndex = 1,
    kBlockIndex = 2,
    kOutArcIndex = 3,
}
