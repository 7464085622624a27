using P7ZipSharp.Native.Specific.Posix;

namespace P7ZipSharp.Native.Specific.Linux {
	/// <summary>
	/// Linux names its shared libraries like libname.so, often with a version after it: libc.so.6.
	/// </summary>
	public class LinuxNativeLibraryCall : PosixNativeLibraryCall {
		public override string ImageNameRegExp => @"^[^/]+\.so(\.[0-9]+)*$";
		public override string DefaultExtension => ".so";
	}
}
