using System;
using System.Collections.Generic;
using System.IO;

namespace P7ZipSharp.Example;

/// <summary>
/// Follows the opening of an archive. It names the volume being opened, opens further volumes by
/// name, and answers ICryptoGetTextPassword with the password it was given.
/// </summary>
public class OpenCallback : CUnknown<IArchiveOpenCallback, ICryptoGetTextPassword, IArchiveOpenVolumeCallback, IArchiveOpenCallback, IArchiveOpenCallback, IArchiveOpenCallback, IArchiveOpenCallback>, IArchiveOpenCallback, ICryptoGetTextPassword, IArchiveOpenVolumeCallback
{
    private readonly string _name;
    private readonly Func<string, Stream> _volume;
    private readonly string _password;
    private readonly List<InStream> _streams = new List<InStream>();

    /// <summary>
    /// name is the file name of the first volume; volume opens another by its name, or gives null.
    /// </summary>
    public OpenCallback(string name, Func<string, Stream> volume, string password = "")
    {
        _name = name;
        _volume = volume;
        _password = password;
    }

    public HRESULT SetTotal(IntPtr files, IntPtr bytes) => HRESULT.S_OK;

    public HRESULT SetCompleted(IntPtr files, IntPtr bytes) => HRESULT.S_OK;

    public HRESULT GetProperty(uint propID, out U2M_PROPVARIANT value)
    {
        value = default;
        if (propID == Engine.kpidName)
        {
            value.vt = VARTYPE.VT_BSTR;
            value.bstrVal = Engine.MakeBstr(_name);
        }
        return HRESULT.S_OK;
    }

    public HRESULT GetStream(IntPtr name, out IntPtr inStream)
    {
        inStream = IntPtr.Zero;
        Stream stream = _volume(Engine.ReadWide(name));
        if (stream == null)
            return HRESULT.S_FALSE;
        _streams.Add(new InStream(stream));
        inStream = _streams[^1].ToIntPtr<IInStream>();
        return HRESULT.S_OK;
    }

    public HRESULT CryptoGetTextPassword(out IntPtr password)
    {
        password = Engine.MakeBstr(_password);
        return HRESULT.S_OK;
    }
}

/// <summary>
/// Hands the engine an output stream for each item that it extracts, closed after the item, and
/// keeps each item's result.
/// It answers ICryptoGetTextPassword with the password it was given.
/// </summary>
public class ExtractCallback : CUnknown<IArchiveExtractCallback, IProgress, ICryptoGetTextPassword, IArchiveExtractCallback, IArchiveExtractCallback, IArchiveExtractCallback, IArchiveExtractCallback>, IArchiveExtractCallback, ICryptoGetTextPassword
{
    private readonly Func<uint, Stream> _open;
    private readonly string _password;
    private readonly List<OutStream> _streams = new List<OutStream>();
    private uint _index;
    private Stream _current;

    /// <summary>
    /// The operation result of each item, by index.
    /// </summary>
    public readonly Dictionary<uint, int> Results = new Dictionary<uint, int>();

    /// <summary>
    /// open gives the stream for an item's bytes, or null to skip them.
    /// </summary>
    public ExtractCallback(Func<uint, Stream> open, string password = "")
    {
        _open = open;
        _password = password;
    }

    public HRESULT SetTotal(ulong total) => HRESULT.S_OK;

    public HRESULT SetCompleted(IntPtr completeValue) => HRESULT.S_OK;

    public HRESULT GetStream(uint index, out IntPtr outStream, int askExtractMode)
    {
        _index = index;
        outStream = IntPtr.Zero;
        _current = askExtractMode == 0 ? _open(index) : null;
        if (_current != null)
        {
            _streams.Add(new OutStream(_current));
            outStream = _streams[^1].ToIntPtr<ISequentialOutStream>();
        }
        return HRESULT.S_OK;
    }

    public HRESULT PrepareOperation(int askExtractMode) => HRESULT.S_OK;

    public HRESULT SetOperationResult(int opRes)
    {
        Results[_index] = opRes;
        _current?.Dispose();
        return HRESULT.S_OK;
    }

    public HRESULT CryptoGetTextPassword(out IntPtr password)
    {
        password = Engine.MakeBstr(_password);
        return HRESULT.S_OK;
    }
}
