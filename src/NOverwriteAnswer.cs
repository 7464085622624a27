/*
 * Overwrite choices numbered 0 through 5, from kYes to kCancel.
 */
namespace P7ZipSharp;

public enum NOverwriteAnswer
{
    kYes = 0,
    kYesToAll,
    kNo,
    kNoToAll,
    kAutoRename,
    kCancel
}
