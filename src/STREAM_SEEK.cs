namespace P7ZipSharp;

/// <summary>
/// The STREAM_SEEK enumeration contains the origin for structure seek operation.
/// </summary>
public enum STREAM_SEEK
{
    /// <summary>
    /// The beginning of the stream.
    /// </summary>
    STREAM_SEEK_SET = 0,
    /// <summary>
    /// The current seek pointer.
    /// </summary>
    STREAM_SEEK_CUR = 1,
    /// <summary>
    /// The end of the stream. The offset must be negative.
    /// </summary>
    STREAM_SEEK_END = 2
}
