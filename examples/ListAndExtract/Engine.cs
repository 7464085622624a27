using System;
using System.Runtime.InteropServices;
using System.Text;
using P7ZipSharp.NArchive;

namespace P7ZipSharp.Example;

/// <summary>
/// The engine named by P7ZIP_LIBRARY, called through its exports.
/// </summary>
public static unsafe class Engine
{
    /// <summary>
    /// Item property ids (PROPID) that the example reads.
    /// </summary>
    public const uint kpidPath = 3, kpidName = 4, kpidIsDir = 6, kpidSize = 7;

    public static readonly IntPtr Library = NativeLibrary.Load(Environment.GetEnvironmentVariable("P7ZIP_LIBRARY"));

    public static IntPtr Export(string name) => NativeLibrary.GetExport(Library, name);

    public static IntPtr CreateObject(Guid clsid, Guid iid)
    {
        IntPtr obj;
        Marshal.ThrowExceptionForHR((int)((delegate* unmanaged<Guid*, Guid*, IntPtr*, HRESULT>)Export("CreateObject"))(&clsid, &iid, &obj));
        return obj;
    }

    public static uint NumberOfFormats()
    {
        uint count;
        ((delegate* unmanaged<uint*, HRESULT>)Export("GetNumberOfFormats"))(&count);
        return count;
    }

    public static U2M_PROPVARIANT HandlerProperty(uint index, NHandlerPropID propID)
    {
        U2M_PROPVARIANT prop = default;
        ((delegate* unmanaged<uint, uint, U2M_PROPVARIANT*, HRESULT>)Export("GetHandlerProperty2"))(index, (uint)propID, &prop);
        return prop;
    }

    /// <summary>
    /// The CLSID of the handler with that name: the 16 bytes of its kClassID.
    /// </summary>
    public static Guid HandlerClassId(uint index)
    {
        return new Guid(new ReadOnlySpan<byte>((void*)HandlerProperty(index, NHandlerPropID.kClassID).bstrVal, 16));
    }

    public static Guid HandlerClassId(string name)
    {
        for (uint i = 0; i < NumberOfFormats(); i++)
        {
            if (ReadBstr(HandlerProperty(i, NHandlerPropID.kName).bstrVal) == name)
                return HandlerClassId(i);
        }
        throw new ArgumentException("no handler " + name);
    }

    /// <summary>
    /// Creates the named handler with the interface T and wraps it.
    /// </summary>
    public static T Create<T>(string handler) where T : IUnknown
    {
        return CreateObject(HandlerClassId(handler), typeof(T).GUID).ToInterface<T>();
    }

    /// <summary>
    /// A BSTR of the engine: UTF-32 characters after a 4-byte byte length.
    /// </summary>
    public static string ReadBstr(IntPtr bstr)
    {
        return bstr == IntPtr.Zero ? null : Encoding.UTF32.GetString((byte*)bstr, Marshal.ReadInt32(bstr, -4));
    }

    /// <summary>
    /// A wchar_t string of the engine: UTF-32 characters up to a 4-byte 0.
    /// </summary>
    public static string ReadWide(IntPtr text)
    {
        return (string)WideStringMarshaler.GetInstance(null).MarshalNativeToManaged(text);
    }

    /// <summary>
    /// A BSTR made as the engine makes one, so that it may free it with free(bstr - 4).
    /// </summary>
    public static IntPtr MakeBstr(string text)
    {
        byte[] chars = Encoding.UTF32.GetBytes(text + "\0");
        IntPtr block = Marshal.AllocHGlobal(4 + chars.Length);
        Marshal.WriteInt32(block, chars.Length - 4);
        Marshal.Copy(chars, 0, block + 4, chars.Length);
        return block + 4;
    }
}
