using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// The standard COM base interface ID. Every interface here derives from it, so its three methods
/// come first in each vtable.
/// </summary>
[Guid("00000000-0000-0000-C000-000000000046")]
public interface IUnknown
{
    /// <summary>
    /// Method to ask the interface to select to whatever interface you want to play with.
    /// </summary>
    /// <param name="iid">An identifier (GUID) of the interface you want.</param>
    /// <param name="outObject">This should an interface pointer to given object after query.</param>
    /// <returns>If selected interface is supported HResult.S_OK(0), otherwise returns HResult.E_NOINTERFACE(unchecked((int)0x80004002))</returns>
    [PreserveSig]
    HRESULT QueryInterface(ref Guid iid, out IntPtr outObject);
    /// <summary>
    /// Method to add reference count on given interface.
    /// </summary>
    /// <returns>A new reference count of that interface.</returns>
    UInt32 AddRef();
    /// <summary>
    /// Method to release the COM object and destruct if it''s useless.
    /// </summary>
    /// <returns>A new reference count of this interface.</returns>
    UInt32 Release();
}

/// <summary>
/// [Native Delegate] Method to add reference count on given interface.
/// </summary>
/// <param name="unknown">The address of the interface.</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate UInt32 IUnknown_AddRef(IntPtr unknown);

/// <summary>
/// [Native Delegate] Method to ask the interface to select to whatever interface you want to play with.
/// </summary>
/// <param name="unknown">The address of the interface.</param>
/// <param name="iid">An identifier (GUID) of the interface you want.</param>
/// <param name="outObject">This should an interface pointer to given object after query.</param>
/// <returns>If selected interface is supported HResult.S_OK(0), otherwise returns HResult.E_NOINTERFACE(unchecked((int)0x80004002))</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate HRESULT IUnknown_QueryInterface(IntPtr unknown, ref Guid iid, out IntPtr outObject);

/// <summary>
/// [Native Delegate] Method to release the COM object and destruct if it''s useless.
/// </summary>
/// <param name="unknown">The address of the interface.</param>
/// <returns>A new reference count of this interface.</returns>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate UInt32 IUnknown_Release(IntPtr unknown);
