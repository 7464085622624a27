/*
 * POSIX base for native library handling: FreeLibrary returns true only when dlclose returns 0,
 * and subclasses supply the name pattern and the extension.
 */
using P7ZipSharp.Native.Cross.NativeLibraryCall;

namespace P7ZipSharp.Native.Specific.Posix {
	public abstract class PosixNativeLibraryCall : INativeLibraryCall {
		public bool FreeLibrary(nint handle) => PosixSysCall.dlclose(handle) == 0;
		public string DefaultPrefix => "lib";
		public abstract string ImageNameRegExp { get; }
		public abstract string DefaultExtension { get; }
	}
}
