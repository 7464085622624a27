using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace P7ZipSharp;

/// <summary>
/// Sets a handler's or coder's options by name, such as the level "x" or the thread count "mt".
/// </summary>
[Guid("23170F69-40C1-278A-0000-000600030000")]
public interface ISetProperties : IUnknown
{
    /// <summary>
    /// names and values are parallel arrays of numProps entries.
    /// </summary>
    HRESULT SetProperties(string[] names, M2U_PROPVARIANT[] values, UInt32 numProps);
}

/// <summary>
/// Native delegate for SetProperties as managed code calls the engine: the names go as the
/// engine's wide strings.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ISetProperties_SetProperties_M2U(IntPtr setProperties, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(WideStringArrayMarshaler))] string[] names, M2U_PROPVARIANT[] values, UInt32 numProps);

/// <summary>
/// Native delegate for SetProperties as native code calls a managed object; both arrays arrive
/// with numProps entries, the names as pointers to the engine's wide strings.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT ISetProperties_SetProperties_U2M(IntPtr setProperties, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] IntPtr[] names, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] U2M_PROPVARIANT[] values, UInt32 numProps);

/// <summary>
/// Hands a string array to the engine as its wchar_t strings: 4 bytes a character (UTF-32), each
/// ending in a 4-byte 0. The pointers and the characters share one block, freed after the call.
/// </summary>
public class WideStringArrayMarshaler : ICustomMarshaler
{
    private static readonly WideStringArrayMarshaler _instance = new WideStringArrayMarshaler();

    public static ICustomMarshaler GetInstance(string cookie) => _instance;

    public IntPtr MarshalManagedToNative(object managedObj)
    {
        byte[][] strings = ((string[])managedObj).Select(s => Encoding.UTF32.GetBytes(s + "\0")).ToArray();
        IntPtr block = Marshal.AllocHGlobal(strings.Length * IntPtr.Size + strings.Sum(s => s.Length));
        IntPtr next = IntPtr.Add(block, strings.Length * IntPtr.Size);
        for (int i = 0; i < strings.Length; i++)
        {
            Marshal.WriteIntPtr(block, i * IntPtr.Size, next);
            Marshal.Copy(strings[i], 0, next, strings[i].Length);
            next = IntPtr.Add(next, strings[i].Length);
        }
        return block;
    }

    public void CleanUpNativeData(IntPtr pNativeData) => Marshal.FreeHGlobal(pNativeData);

    public object MarshalNativeToManaged(IntPtr pNativeData) => throw new NotSupportedException();

    public void CleanUpManagedData(object managedObj) { }

    public int GetNativeDataSize() => -1;
}

/// <summary>
/// Carries one string as the engine's wchar_t string (UTF-32 up to a 4-byte 0) either way: a
/// string read from native code stays the caller's, one made for native code is freed after the call.
/// </summary>
public class WideStringMarshaler : ICustomMarshaler
{
    private static readonly WideStringMarshaler _instance = new WideStringMarshaler();

    public static ICustomMarshaler GetInstance(string cookie) => _instance;

    public IntPtr MarshalManagedToNative(object managedObj)
    {
        if (managedObj == null)
            return IntPtr.Zero;
        byte[] chars = Encoding.UTF32.GetBytes((string)managedObj + "\0");
        IntPtr text = Marshal.AllocHGlobal(chars.Length);
        Marshal.Copy(chars, 0, text, chars.Length);
        return text;
    }

    public object MarshalNativeToManaged(IntPtr pNativeData)
    {
        if (pNativeData == IntPtr.Zero)
            return null;
        int length = 0;
        while (Marshal.ReadInt32(pNativeData, length) != 0)
            length += 4;
        byte[] chars = new byte[length];
        Marshal.Copy(pNativeData, chars, 0, length);
        return Encoding.UTF32.GetString(chars);
    }

    public void CleanUpNativeData(IntPtr pNativeData) => Marshal.FreeHGlobal(pNativeData);

    public void CleanUpManagedData(object managedObj) { }

    public int GetNativeDataSize() => -1;
}
