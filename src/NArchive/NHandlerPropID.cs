/*
 * Handler property IDs numbered from zero in declaration order, so kFlags is 11.
 */
namespace P7ZipSharp.NArchive;

public enum NHandlerPropID
{
    /// <summary>
    /// [VT_BSTR]
    /// </summary>
    kName = 0,
    kClassID,
    kExtension,
    kAddExtension,
    kUpdate,
    kKeepName,
    kSignature,
    kMultiSignature,
    kSignatureOffset,
    kAltStreams,
    kNtSecure,
    kFlags
}
