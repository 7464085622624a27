using System.Runtime.InteropServices;

namespace P7ZipSharp.Native.Specific.Posix {
	/// <summary>
	/// Calls into the C library.
	/// </summary>
	public static class PosixSysCall {
		/// <summary>
		/// Closes a handle from dlopen; 0 means success.
		/// </summary>
		[DllImport("libc")]
		public static extern int dlclose(nint handle);
	}
}
