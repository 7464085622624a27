/*
 * Method property IDs counted from zero, so kDigestSize is 9.
 */
namespace P7ZipSharp;

public enum NMethodPropID
{
    kID = 0,
    kName,
    kDecoder,
    kEncoder,
    kPackStreams,
    kUnpackStreams,
    kDescription,
    kDecoderIsAssigned,
    kEncoderIsAssigned,
    kDigestSize,
}
