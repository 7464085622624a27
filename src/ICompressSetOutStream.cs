using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Methods to set and free output stream to an encoder in a method compression.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400320000")]
public interface ICompressSetOutStream : IUnknown
{
    /// <summary>
    /// Method to set the output stream object with which the encoder will use.
    /// </summary>
    /// <param name="outStream">The address of the internal wrapper or mutated stream object implementing the ISequentialOutStream interface.</param>
    /// <returns>If success returns S_OK.</returns>
    [PreserveSig]
    HRESULT SetOutStream(IntPtr outStream);

    /// <summary>
    /// Method to free the output stream. After this method is called. The encoder no longer used the stream anymore.
    /// </summary>
    /// <returns>To indicate success, the <see cref="ICompressSetOutStream.ReleaseOutStream()"/> method should return S_OK. </returns>
    [PreserveSig]
    HRESULT ReleaseOutStream();
}
