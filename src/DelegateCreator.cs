using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;

namespace P7ZipSharp {

	/// <summary>
	/// Builds delegate types at runtime so that native calls can use a chosen calling convention.
	/// </summary>
	public static class DelegateCreator
	{
		public sealed class AssemblyGen
		{
			readonly AssemblyBuilder _myAssembly;
			readonly ModuleBuilder _myModule;
			private int _index;
			private static AssemblyGen _assembly;

			#region Code To Create New Types (Assembly/Module/Type)
			//The instance to the singleton class
			private static AssemblyGen Assembly
			{
				get
				{
					// Two threads may each construct an AssemblyGen here. CompareExchange keeps
					// only the first one stored, and every caller then reads that same instance.
					if (_assembly == null)
					{
						Interlocked.CompareExchange(ref _assembly, new AssemblyGen(), null);
					}
					return _assembly;
				}
			}

			//The constructor of the Helper class
			private AssemblyGen()
			{
				var assemblyName = new AssemblyName("DynamicDelegates");
				var secTrans = typeof(SecurityTransparentAttribute).GetConstructor(Type.EmptyTypes);
				var attrs = new[] { new CustomAttributeBuilder(secTrans, new object[0]) };

				// With Run access the dynamic assembly exists only in memory and cannot be saved.
				_myAssembly = AssemblyBuilder.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run, attrs);
				_myModule = _myAssembly.DefineDynamicModule(assemblyName.Name);
			}

			//A private method to help creating new Types
			private TypeBuilder DefineType(string name, Type parent, TypeAttributes attr)
			{
				var sb = new StringBuilder(name);
				// The per-instance counter makes names unique: repeated requests for "Delegate"
				// become "Delegate$1", "Delegate$2" and so on. Characters that are special in type
				// names are then replaced with '_'.
				int index = Interlocked.Increment(ref _index);
				sb.Append("$");
				sb.Append(index);
				sb.Replace('+', '_').Replace('[', '_').Replace(']', '_').Replace('*', '_').Replace('&', '_').Replace(',', '_').Replace('\\', '_');
				name = sb.ToString();        
				return _myModule.DefineType(name, attr, parent);
			}
			#endregion
			//A static method for defining a new Delegate Type
			internal static TypeBuilder DefineDelegateType(string name)
			{
				return Assembly.DefineType(name, typeof(MulticastDelegate),
					TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.AutoClass);
			}
		}

		private const MethodAttributes CtorAttributes = MethodAttributes.RTSpecialName | MethodAttributes.HideBySig | MethodAttributes.Public;
		/// <summary>
		/// The Runtime code type makes the runtime supply the constructor and
		/// Invoke bodies, as delegates require.
		/// </summary>
		private const MethodImplAttributes ImplAttributes = MethodImplAttributes.Runtime;

		private const MethodAttributes InvokeAttributes = MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.Public;

		/// <summary>
		/// Every delegate constructor takes the target object and a method pointer.
		/// </summary>
		private static readonly Type[] _DelegateCtorSignature = new[] { typeof(object), typeof(IntPtr) };

		public static Type MakeNewCustomDelegate(CallingConvention callingConvention, Type returnType, params Type[] parameterTypes)
		{
			TypeBuilder builder = AssemblyGen.DefineDelegateType("Delegate");

			// Define the .ctor as MethodAttributes.RTSpecialName, MethodAttributes.HideBySig and MethodAttributes.Public,
			// and implementation flags to MethodImplAttributes.Runtime
			builder.DefineConstructor(CtorAttributes, CallingConventions.Standard, _DelegateCtorSignature).SetImplementationFlags(ImplAttributes);

			// Define the Invoke method as MethodAttributes.Public, MethodAttributes.Virtual, MethodAttributes.HideBySig and MethodAttributes.NewSlot,
			// and  implementation flags to MethodImplAttributes.Runtime
			MethodBuilder invokeMethod = builder.DefineMethod("Invoke", InvokeAttributes, returnType, parameterTypes);
			invokeMethod.SetImplementationFlags(ImplAttributes);
			// UnmanagedFunctionPointerAttribute is placed on the delegate type, where the marshaller
			// reads the calling convention.
			var unmanagedFunctionPointerCtor = typeof(UnmanagedFunctionPointerAttribute).GetConstructor(new[] { typeof(CallingConvention) });

			CustomAttributeBuilder attrBuilder = new CustomAttributeBuilder(
					unmanagedFunctionPointerCtor,
					new object[] {callingConvention});

			builder.SetCustomAttribute(attrBuilder);

			// Each call creates a new type; nothing is cached, even for identical signatures.
			return builder.CreateType();
		}
	}
}
