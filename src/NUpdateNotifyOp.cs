/*
 * Update notification operations numbered 0 through 7, from kAdd to kHeader.
 */
namespace P7ZipSharp;

public enum NUpdateNotifyOp
{
    kAdd = 0,
    kUpdate,
    kAnalyze,
    kReplicate,
    kRepack,
    kSkip,
    kDelete,
    kHeader
}
