/*
 * Turns a managed interface implementation into a native pointer. It finds the wrapper class by
 * reflection under the name P7ZipSharp plus the interface name plus _Callback, and constructs it
 * with the implementation. If the implementation owns callbacks, the wrapper is registered with it
 * so that it stays reachable.
 */
using System;
using System.Collections.Generic;

namespace P7ZipSharp
{
	public class InterfaceCallbackOwner : IInterfaceCallbackOwner
	{
		private List<IUnknown_Callback> callbacks = new List<IUnknown_Callback>();

		public void AddInterfaceCallback(IUnknown_Callback unknownCallback)
		{
			callbacks.Add(unknownCallback);
		}
	}

	public static class InterfaceCallbackMixin
	{
		public static IntPtr ToIntPtr<T>(this T i) where T : IUnknown
		{
			var iface = (IUnknown_Callback)Type.GetType("P7ZipSharp." + typeof(T).Name + "_Callback").GetConstructor(new[] { typeof(T) }).Invoke(new object[] { i });
			(i as IInterfaceCallbackOwner)?.AddInterfaceCallback(iface);
			return (IntPtr)iface;
		}

		/// <summary>
		/// TRes chooses the wrapper class and its constructor parameter type, while i is the object
		/// passed in as TParam.
		/// </summary>
		public static IntPtr ToIntPtr<TParam, TRes>(this TParam i) where TParam : IUnknown where TRes : IUnknown
		{
			var iface = (IUnknown_Callback)Type.GetType("P7ZipSharp." + typeof(TRes).Name + "_Callback").GetConstructor(new[] { typeof(TRes) }).Invoke(new object[] { i });
			(i as IInterfaceCallbackOwner)?.AddInterfaceCallback(iface);
			return (IntPtr)iface;
		}
	}
}
