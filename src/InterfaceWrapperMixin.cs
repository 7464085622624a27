using System;
using System.Reflection;

namespace P7ZipSharp
{
	#region Extension Methods
	public static class InterfaceWrapperMixin
	{
		/// <summary>
		/// Get an interface from an unmanaged pointer.
		/// The T generic parameter must be the actual interface you expect to be pointed to by
		/// srcPtr (with matching guid) and the pointer to this interface wrapper must be the return.
		/// <para>Thus using this method about anything else than an immediately derived callback (and then on the same Callback for IOutArchive and same extractor for IInArchive) is undefined behaviour.
		/// GetInterface() wrost case: pointer dereference
		/// GetInterface() best case: Exactly as expected</para>
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="ptr"></param>
		/// <returns></returns>
		public static T ToInterface<T>(this IntPtr ptr) where T : IUnknown
		{
			if (ptr == IntPtr.Zero)
				return default(T);

            // The wrapper type is found by naming convention: interface name plus _Wrapper in the
            // P7ZipSharp namespace. If no such type exists, wrapperType is null and the next line
            // throws.
            var wrapperType = Type.GetType($"P7ZipSharp.{typeof(T).Name}_Wrapper");
            var wrapperConstructor = wrapperType.GetConstructor(new Type[] { typeof(IntPtr) });
			// With wrapper? Return a strongly typed object which uses wrapper method overrides.
			if (wrapperConstructor != null)
			{
				// The wrapper binds to the pointer directly without calling QueryInterface, so T
				// must match the interface the pointer really refers to.
				return (T)wrapperConstructor.Invoke(new object[] { ptr });
			}
			// An unmatched wrapper constructor yields null rather than an exception.
			return default(T);
		}
	}

	#endregion
}
