/*
 * Tests the engine's codecs by calling its exported functions directly through function pointers,
 * then driving the returned COM coders with managed streams. Codecs wraps those exports: it finds
 * a method's index by name, creates an encoder or decoder for an interface's IID, and runs an
 * in-place filter over an unmanaged copy of a buffer. ProgressInfo and CodecsInfo are managed
 * objects handed to native code. ProgressInfo records the last input size a coder reports.
 * CodecsInfo serves the engine's own method list back to it as an external codec library. Each
 * test encodes and then decodes or hashes known data, and checks the round trip or a reference
 * result.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using P7ZipSharp.Example;
using Xunit;
using static P7ZipSharp.Tests.TestArchives;

namespace P7ZipSharp.Tests;

/// <summary>
/// The engine's codecs, through its exports.
/// </summary>
public static unsafe class Codecs
{
    public static uint NumberOfMethods()
    {
        // The export writes the count through the address of this local.
        uint count;
        ((delegate* unmanaged<uint*, HRESULT>)Engine.Export("GetNumberOfMethods"))(&count);
        return count;
    }

    /// <summary>
    /// The property goes through a stack local because an out parameter's address cannot be taken
    /// without pinning. The HRESULT is returned unchecked, so each caller decides how to treat a
    /// failure.
    /// </summary>
    public static HRESULT MethodProperty(uint index, uint propID, out U2M_PROPVARIANT value)
    {
        U2M_PROPVARIANT prop = default;
        HRESULT hr = ((delegate* unmanaged<uint, uint, U2M_PROPVARIANT*, HRESULT>)Engine.Export("GetMethodProperty"))(index, propID, &prop);
        value = prop;
        return hr;
    }

    /// <summary>
    /// Scans method indices upward from 0 and returns the first whose kName property, read as a
    /// BSTR, equals name under ordinal string equality.
    /// </summary>
    public static uint MethodIndex(string name)
    {
        for (uint i = 0; ; i++)
        {
            MethodProperty(i, (uint)NMethodPropID.kName, out var prop);
            if (Engine.ReadBstr(prop.bstrVal) == name)
                return i;
        }
    }

    /// <summary>
    /// Calls the CreateEncoder or CreateDecoder export.
    /// </summary>
    public static HRESULT CreateCoder(string export, uint index, Guid iid, out IntPtr coder)
    {
        IntPtr created;
        // iid is a by-value copy, so its address can be taken directly. The created pointer comes
        // back through a local, as in MethodProperty.
        HRESULT hr = ((delegate* unmanaged<uint, Guid*, IntPtr*, HRESULT>)Engine.Export(export))(index, &iid, &created);
        coder = created;
        return hr;
    }

    public static T Create<T>(string export, string method) where T : IUnknown
    {
        // typeof(T).GUID reads the Guid attribute on T, so the IID requested always matches the
        // interface the pointer is then wrapped as.
        Assert.Equal(HRESULT.S_OK, CreateCoder(export, MethodIndex(method), typeof(T).GUID, out IntPtr coder));
        return coder.ToInterface<T>();
    }

    public static IHashers Hashers()
    {
        IntPtr hashers;
        Assert.Equal(HRESULT.S_OK, ((delegate* unmanaged<IntPtr*, HRESULT>)Engine.Export("GetHashers"))(&hashers));
        return hashers.ToInterface<IHashers>();
    }

    /// <summary>
    /// Runs the filter over a copy of the data and returns it.
    /// </summary>
    public static byte[] Filter(ICompressFilter filter, byte[] data)
    {
        // Init resets the filter before each run. The Filter assertion requires the whole buffer
        // in one call, so callers pass lengths the filter can finish at once; the AES test uses 64
        // bytes, four 16-byte blocks.
        Assert.Equal(HRESULT.S_OK, filter.Init());
        IntPtr buffer = Marshal.AllocHGlobal(data.Length);
        Marshal.Copy(data, 0, buffer, data.Length);
        Assert.Equal((uint)data.Length, filter.Filter(buffer, (uint)data.Length));
        var result = new byte[data.Length];
        Marshal.Copy(buffer, result, 0, data.Length);
        // The unmanaged copy is freed only after the filtered bytes have been copied back into
        // result.
        Marshal.FreeHGlobal(buffer);
        return result;
    }
}

/// <summary>
/// Counts the progress that a coder reports.
/// </summary>
public class ProgressInfo : CUnknown<ICompressProgressInfo, ICompressProgressInfo, ICompressProgressInfo, ICompressProgressInfo, ICompressProgressInfo, ICompressProgressInfo, ICompressProgressInfo>, ICompressProgressInfo
{
    /// <summary>
    /// Holds the input count from the most recent report that carried one.
    /// </summary>
    public ulong LastInSize;

    public HRESULT SetRatioInfo(IntPtr inSize, IntPtr outSize)
    {
        // A null inSize leaves the previous count in place, so a report carrying only outSize does
        // not reset it.
        if (inSize != IntPtr.Zero)
            LastInSize = (ulong)Marshal.ReadInt64(inSize);
        return HRESULT.S_OK;
    }
}

/// <summary>
/// Lists and creates the engine's own codecs through its exports, as an external codecs library,
/// and counts the engine's calls for the list. (This engine asks it for no IHashers.)
/// </summary>
public class CodecsInfo : CUnknown<ICompressCodecsInfo, ICompressCodecsInfo, ICompressCodecsInfo, ICompressCodecsInfo, ICompressCodecsInfo, ICompressCodecsInfo, ICompressCodecsInfo>, ICompressCodecsInfo
{
    /// <summary>
    /// Counts only GetNumMethods and GetProperty calls; creating coders is not counted.
    /// </summary>
    public int MethodCalls;

    public HRESULT GetNumMethods(out uint numMethods)
    {
        MethodCalls++;
        numMethods = Codecs.NumberOfMethods();
        return HRESULT.S_OK;
    }

    public HRESULT GetProperty(uint index, uint propID, out U2M_PROPVARIANT value)
    {
        MethodCalls++;
        return Codecs.MethodProperty(index, propID, out value);
    }

    public HRESULT CreateDecoder(uint index, ref Guid iid, out IntPtr coder)
    {
        // Forwards to the engine's own export, so a coder created through this list is the
        // engine's built-in one.
        return Codecs.CreateCoder("CreateDecoder", index, iid, out coder);
    }

    public HRESULT CreateEncoder(uint index, ref Guid iid, out IntPtr coder)
    {
        return Codecs.CreateCoder("CreateEncoder", index, iid, out coder);
    }
}

public class CodecTests
{
    [Fact]
    public void Hashing()
    {
        var hashers = Codecs.Hashers();
        byte[] input = Encoding.ASCII.GetBytes("123456789");
        // Finds the hasher by its kName and checks that its kDigestSize property agrees with
        // GetDigestSize. It then hashes the nine input bytes in two Update calls, 4 then 5 bytes,
        // so the result also shows that piecewise input gives the expected digest. Throws
        // ArgumentException when no hasher has the name.
        string Digest(string name)
        {
            for (uint i = 0; i < hashers.GetNumHashers(); i++)
            {
                var prop = default(U2M_PROPVARIANT);
                Assert.Equal(HRESULT.S_OK, hashers.GetHasherProp(i, (uint)NMethodPropID.kName, ref prop));
                if (Engine.ReadBstr(prop.bstrVal) != name)
                    continue;
                var size = default(U2M_PROPVARIANT);
                Assert.Equal(HRESULT.S_OK, hashers.GetHasherProp(i, (uint)NMethodPropID.kDigestSize, ref size));
                Assert.Equal(HRESULT.S_OK, hashers.CreateHasher(i, out IntPtr hasherPtr));
                var hasher = hasherPtr.ToInterface<IHasher>();
                Assert.Equal(size.ulVal, hasher.GetDigestSize());
                hasher.Init();
                IntPtr data = Marshal.AllocHGlobal(input.Length);
                Marshal.Copy(input, 0, data, input.Length);
                hasher.Update(data, 4);
                hasher.Update(data + 4, (uint)input.Length - 4);
                Marshal.FreeHGlobal(data);
                var digest = new byte[hasher.GetDigestSize()];
                hasher.Final(digest);
                return Convert.ToHexString(digest);
            }
            throw new ArgumentException(name);
        }

        Assert.Equal("2639F4CB", Digest("CRC32"));
        // SHA256 is checked against the .NET one-call hash of the same nine bytes.
        Assert.Equal(Convert.ToHexString(SHA256.HashData(input)), Digest("SHA256"));
    }

    [Fact]
    public void Lzma2Coders()
    {
        byte[] original = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 50000).Select(i => $"line {i % 977}\n")));
        var encoder = Codecs.Create<ICompressCoder>("CreateEncoder", "LZMA2");
        // These values pair with the IDs in the next call: a 1 << 20 = 1048576-byte dictionary and
        // level 5.
        var settings = new[] { new U2M_PROPVARIANT { vt = VARTYPE.VT_UI4, ulVal = 1 << 20 }, new U2M_PROPVARIANT { vt = VARTYPE.VT_UI4, ulVal = 5 } };
        Assert.Equal(HRESULT.S_OK, Query<ICompressSetCoderProperties>(encoder).SetCoderProperties(new[] { (uint)NCoderPropID.kDictionarySize, (uint)NCoderPropID.kLevel }, settings, 2));
        var properties = Keep(new OutStream(new MemoryStream()));
        Assert.Equal(HRESULT.S_OK, Query<ICompressWriteCoderProperties>(encoder).WriteCoderProperties(properties.ToIntPtr<ISequentialOutStream>()));
        // The stream holds what WriteCoderProperties wrote. For the 1 << 20 dictionary, the
        // formula below with p = 16 gives (2 | 0) << (16 / 2 + 11) = 2 << 19 = 1048576.
        byte[] props = ((MemoryStream)properties.Stream).ToArray();
        // One byte that encodes a dictionary of (2 | (p & 1)) << (p / 2 + 11) bytes.
        Assert.Equal(new byte[] { 16 }, props);

        var encoded = Keep(new OutStream(new MemoryStream()));
        var progress = Keep(new ProgressInfo());
        // The input size and output size pointers are null, and the progress object goes last; the
        // LastInSize check below needs at least one report that carried an input size.
        Assert.Equal(HRESULT.S_OK, encoder.Code(Keep(new InStream(original)).ToIntPtr<ISequentialInStream>(), encoded.ToIntPtr<ISequentialOutStream>(), IntPtr.Zero, IntPtr.Zero, progress.ToIntPtr<ICompressProgressInfo>()));
        byte[] packed = ((MemoryStream)encoded.Stream).ToArray();
        Assert.True(packed.Length < original.Length / 10);
        Assert.True(progress.LastInSize > 0);

        var decoder = Codecs.Create<ICompressCoder>("CreateDecoder", "LZMA2");
        // One block serves two uses. First it carries the property bytes to SetDecoderProperties2;
        // then it is overwritten with the 64-bit output size for Code, so it is sized for both
        // (props.Length + 8).
        IntPtr block = Marshal.AllocHGlobal(props.Length + 8);
        Marshal.Copy(props, 0, block, props.Length);
        Assert.Equal(HRESULT.S_OK, Query<ICompressSetDecoderProperties2>(decoder).SetDecoderProperties2(block, (uint)props.Length));
        Assert.Equal(HRESULT.S_OK, Query<ICompressSetCoderMt>(decoder).SetNumberOfThreads(2));
        Marshal.WriteInt64(block, original.Length);
        var decoded = Keep(new OutStream(new MemoryStream()));
        // The fourth argument is the address of the expected output size, original.Length, which
        // was written into block just above.
        Assert.Equal(HRESULT.S_OK, decoder.Code(Keep(new InStream(packed)).ToIntPtr<ISequentialInStream>(), decoded.ToIntPtr<ISequentialOutStream>(), IntPtr.Zero, block, IntPtr.Zero));
        Marshal.FreeHGlobal(block);
        Assert.Equal(original, ((MemoryStream)decoded.Stream).ToArray());
    }

    [Fact]
    public void DeltaFilter()
    {
        // Bytes 0, 3, 6, ... wrap modulo 256 (86 * 3 = 258 becomes 2). Each still differs from the
        // byte before by 3 modulo 256: 2 - 255 = -253, which is 3 modulo 256.
        byte[] original = Enumerable.Range(0, 256).Select(i => (byte)(i * 3)).ToArray();
        byte[] filtered = Codecs.Filter(Codecs.Create<ICompressFilter>("CreateEncoder", "Delta"), original);
        // The first byte is skipped because it has no predecessor in the data.
        Assert.All(filtered.Skip(1), b => Assert.Equal(3, b));
        Assert.Equal(original, Codecs.Filter(Codecs.Create<ICompressFilter>("CreateDecoder", "Delta"), filtered));
    }

    [Fact]
    public void Bcj2Coder()
    {
        // x86 code with relative calls and jumps, which BCJ2 moves into streams of their own.
        var code = new MemoryStream();
        // Each pass writes 11 bytes (1 + 1 + 4 + 1 + 4), so original is 44000 bytes; the 32-bit
        // operands are i * 16 - 4096 and -i * 8.
        for (int i = 0; i < 4000; i++)
        {
            code.Write(new byte[] { 0x90, 0xE8 });
            code.Write(BitConverter.GetBytes(i * 16 - 4096));
            code.Write(new byte[] { 0xE9 });
            code.Write(BitConverter.GetBytes(-i * 8));
        }
        byte[] original = code.ToArray();

        // BCJ2 encodes its one input into four output streams, each captured in its own
        // MemoryStream.
        var outputs = Enumerable.Range(0, 4).Select(_ => Keep(new OutStream(new MemoryStream()))).ToArray();
        var encoder = Codecs.Create<ICompressCoder2>("CreateEncoder", "BCJ2");
        // The zero-filled IntPtr arrays pass a null size pointer for every stream, and the last
        // argument is null.
        Assert.Equal(HRESULT.S_OK, encoder.Code(new[] { Keep(new InStream(original)).ToIntPtr<ISequentialInStream>() }, new IntPtr[1], 1,
            outputs.Select(o => o.ToIntPtr<ISequentialOutStream>()).ToArray(), new IntPtr[4], 4, IntPtr.Zero));
        byte[][] streams = outputs.Select(o => ((MemoryStream)o.Stream).ToArray()).ToArray();
        // The first stream must be smaller than the input, since the operands were moved out of it
        // into the other streams.
        Assert.True(streams[0].Length < original.Length);

        var decoded = Keep(new OutStream(new MemoryStream()));
        // The decoder learns the output size from this 8-byte block holding 44000.
        IntPtr outSize = Marshal.AllocHGlobal(8);
        Marshal.WriteInt64(outSize, original.Length);
        var decoder = Codecs.Create<ICompressCoder2>("CreateDecoder", "BCJ2");
        // The four encoded streams go back in the order they came out, with null input sizes and
        // one output stream.
        Assert.Equal(HRESULT.S_OK, decoder.Code(streams.Select(b => Keep(new InStream(b)).ToIntPtr<ISequentialInStream>()).ToArray(), new IntPtr[4], 4,
            new[] { decoded.ToIntPtr<ISequentialOutStream>() }, new[] { outSize }, 1, IntPtr.Zero));
        Marshal.FreeHGlobal(outSize);
        Assert.Equal(original, ((MemoryStream)decoded.Stream).ToArray());
    }

    [Fact]
    public void CryptoCoders()
    {
        // 64 bytes is a whole number of 16-byte AES blocks, so the Filter helper's whole-buffer
        // check holds and the reference encryption below can use PaddingMode.None.
        byte[] original = Encoding.ASCII.GetBytes(new string('s', 64));

        // 7zAES: a password, and the salt and IV that the encoder writes as its properties.
        byte[] password = Encoding.Unicode.GetBytes("Secret");
        var encoder = Codecs.Create<ICompressFilter>("CreateEncoder", "7zAES");
        // The password goes as UTF-16 bytes: 12 bytes for the 6 characters.
        Assert.Equal(HRESULT.S_OK, Query<ICryptoSetPassword>(encoder).CryptoSetPassword(password, (uint)password.Length));
        var properties = Keep(new OutStream(new MemoryStream()));
        // The properties are captured before filtering; the decoder receives them below along with
        // the same password.
        Assert.Equal(HRESULT.S_OK, Query<ICompressWriteCoderProperties>(encoder).WriteCoderProperties(properties.ToIntPtr<ISequentialOutStream>()));
        byte[] encrypted = Codecs.Filter(encoder, original);
        Assert.NotEqual(original, encrypted);

        var decoder = Codecs.Create<ICompressFilter>("CreateDecoder", "7zAES");
        byte[] props = ((MemoryStream)properties.Stream).ToArray();
        IntPtr block = Marshal.AllocHGlobal(props.Length);
        Marshal.Copy(props, 0, block, props.Length);
        Assert.Equal(HRESULT.S_OK, Query<ICompressSetDecoderProperties2>(decoder).SetDecoderProperties2(block, (uint)props.Length));
        Marshal.FreeHGlobal(block);
        // The decoder is given the encoder's properties first and the password after them.
        Assert.Equal(HRESULT.S_OK, Query<ICryptoSetPassword>(decoder).CryptoSetPassword(password, (uint)password.Length));
        Assert.Equal(original, Codecs.Filter(decoder, encrypted));

        // AES256CBC: a raw key and initialization vector.
        byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray(), iv = new byte[16];
        // Builds an encoder or decoder from the AES256CBC method with the shared key and IV, set
        // through ICryptoProperties.
        ICompressFilter Aes(string export)
        {
            var aes = Codecs.Create<ICompressFilter>(export, "AES256CBC");
            var crypto = Query<ICryptoProperties>(aes);
            Assert.Equal(HRESULT.S_OK, crypto.SetKey(key, (uint)key.Length));
            Assert.Equal(HRESULT.S_OK, crypto.SetInitVector(iv, (uint)iv.Length));
            return aes;
        }
        byte[] cipher = Codecs.Filter(Aes("CreateEncoder"), original);
        // The engine's ciphertext must equal the .NET AES-256-CBC output for the same key, IV and
        // data, with no padding added.
        Assert.Equal(Aes256Cbc(key, iv, original), cipher);
        Assert.Equal(original, Codecs.Filter(Aes("CreateDecoder"), cipher));
    }

    private static byte[] Aes256Cbc(byte[] key, byte[] iv, byte[] data)
    {
        using var aes = System.Security.Cryptography.Aes.Create();
        aes.Key = key;
        return aes.EncryptCbc(data, iv, PaddingMode.None);
    }

    [Fact]
    public void ExternalCodecs()
    {
        // Handing this list to the 7z handler must lead to GetNumMethods or GetProperty calls
        // during SetCompressCodecsInfo, which the assertion on MethodCalls checks.
        var codecs = Keep(new CodecsInfo());
        var archive = Engine.Create<IInArchive>("7z");
        Assert.Equal(HRESULT.S_OK, Query<ISetCompressCodecsInfo>(archive).SetCompressCodecsInfo(codecs.ToIntPtr<ICompressCodecsInfo>()));
        Assert.True(codecs.MethodCalls > 0);

        // With the external list set, the sample archive is opened and one item is extracted and
        // compared by its path.
        Assert.Equal(HRESULT.S_OK, archive.Open(Keep(new InStream(Sample("sample.7z"))).ToIntPtr<IInStream>(), IntPtr.Zero, IntPtr.Zero));
        string[] paths = Paths(archive);
        var extracted = TestArchives.Extract(archive, null);
        Assert.Equal("a short guide", Encoding.UTF8.GetString(extracted.Items[(uint)Array.IndexOf(paths, "docs/guide.txt")].ToArray()));
    }

    [Fact]
    public void RunTimeDelegateTypes()
    {
        // Builds a delegate type at run time for a Cdecl function that takes a uint by reference
        // and returns HRESULT.
        Type type = DelegateCreator.MakeNewCustomDelegate(CallingConvention.Cdecl, typeof(HRESULT), typeof(uint).MakeByRefType());
        var getNumberOfFormats = Marshal.GetDelegateForFunctionPointer(Engine.Export("GetNumberOfFormats"), type);
        // DynamicInvoke writes by-ref results back into this array, so arguments[0] holds the
        // count after the call.
        var arguments = new object[] { 0u };

        Assert.Equal(HRESULT.S_OK, getNumberOfFormats.DynamicInvoke(arguments));
        Assert.Equal(Engine.NumberOfFormats(), arguments[0]);
        Assert.True((uint)arguments[0] > 10);
        // The generated type must carry the calling convention it was built with.
        Assert.Equal(CallingConvention.Cdecl, type.GetCustomAttribute<UnmanagedFunctionPointerAttribute>()?.CallingConvention);
    }
}
