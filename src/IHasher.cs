using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

/// <summary>
/// Interface to a single hash algorithm. Call Init, then Update as many times as needed, then
/// Final.
/// </summary>
[Guid("23170F69-40C1-278A-0000-000400C00000")]
public interface IHasher : IUnknown
{
  /// <summary>
  /// Method to init the hasher instance.
  /// </summary>
  void Init();

  /// <summary>
  /// Method to update the hasher with new data.
  /// </summary>
  /// <param name="data">The address of the data buffer.</param>
  /// <param name="size">The size of the data buffer.</param>
  void Update(IntPtr data, UInt32 size);

  /// <summary>
  /// Method to finalize the hasher and get the calculated result.
  /// </summary>
  /// <param name="digest">The address of the result (the calculated hash).</param>
  void Final(byte[] digest);

  /// <summary>
  /// Method to get the digest size.
  /// </summary>
  /// <returns>Return the size of the hash, in bytes.</returns>
  /// <remarks>
  /// The GetDigestSize method doesn't work for dynamic length hashers.
  /// So the correct way is to use <see cref="IHashers.GetHasherProp(uint, uint, ref U2M_PROPVARIANT)"/> to query the kDigestSize  property.
  /// </remarks>
  UInt32 GetDigestSize();
}

/// <summary>
/// Native delegate for Final. The digest array must be at least as long as the digest size.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void IHasher_Final(IntPtr hasher, byte[] digest);

/// <summary>
/// Native delegate for GetDigestSize, which returns the size in bytes.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate uint IHasher_GetDigestSize(IntPtr hasher);

/// <summary>
/// Native delegate for Init; call it again before reusing the hasher.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void IHasher_Init(IntPtr hasher);

/// <summary>
/// Native delegate for Update. size is the number of bytes at data.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void IHasher_Update(IntPtr hasher, IntPtr data, UInt32 size);
