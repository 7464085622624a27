namespace P7ZipSharp.Native.Cross.NativeLibraryCall {
	/// <summary>
	/// What a platform says about its native libraries: how one is freed and how its file is named.
	/// </summary>
	public interface INativeLibraryCall {
		bool FreeLibrary(nint handle);
		string DefaultPrefix { get; }
		string ImageNameRegExp { get; }
		string DefaultExtension { get; }
	}
}
