using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Interface that reports a stream's size, timestamps and attributes in a single call.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000300080000")]
public interface IStreamGetProps : IUnknown
{
    /// <summary>
    /// Method to get properties from an input stream.
    /// </summary>
    /// <param name="size">[Out - Write only] A 64bit unsigned integer that specifies the size of input stream.</param>
    /// <param name="cTime">[Out - Write only] A structure that specifies the creation time of input stream.</param>
    /// <param name="aTime">[Out - Write only] A structure that specifies the last access time of input stream.</param>
    /// <param name="mTime">[Out - Write only] A structure that specifies the last modified time of input stream.</param>
    /// <param name="attrib">[Out - Write only] An unsigned 32bit integer that specifies the attributes of input stream.</param>
    /// <returns>If dlements haven"t been specified the method should returns HResults.E_INVALIDARG. </returns>
    /// <remarks>All elements should be specified. If not successfully set any elements, user may got a UNSPECIFIED value.</remarks>
    HRESULT GetProps(out UInt64 size, out FILETIME cTime, out FILETIME aTime, out FILETIME mTime, out UInt32 attrib);
}
