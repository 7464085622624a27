/*
 * Coder property IDs; kDefaultProp is 0 and the rest count up from kDictionarySize at 1 to
 * kReduceSize at 16.
 */
namespace P7ZipSharp;

public enum NCoderPropID
{
    kDefaultProp = 0,
    kDictionarySize = 1,
    kUsedMemorySize,
    kOrder,
    kBlockSize,
    kPosStateBits,
    kLitContextBits,
    kLitPosBits,
    kNumFastBytes,
    kMatchFinder,
    kMatchFinderCycles,
    kNumPasses,
    kAlgorithm,
    kNumThreads,
    kEndMarker,
    kLevel,
    kReduceSize
}
