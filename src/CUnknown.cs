/*
 * Gives managed objects COM-style identity: a reference counter, and an interface lookup that
 * builds a native-callable wrapper for the requested interface ID and returns its pointer. The
 * lookup compares the ID with IUnknown first and then with each type parameter in order, and the
 * first match wins. If two type parameters share a GUID, the earlier one is the one returned.
 * Every wrapper made by ToIntPtr is registered with this object's callback owner, which keeps it
 * reachable while the object lives.
 */
using System;

namespace P7ZipSharp
{
	/// <summary>
	/// Non-generic base of the managed COM objects: it counts references and keeps alive the
	/// callbacks that its QueryInterface hands to native code, for as long as the object lives.
	/// </summary>
	public abstract class CUnknown : IUnknown, IInterfaceCallbackOwner
	{
		protected UInt32 _refCount;
		/// <summary>
		/// Holds each wrapper handed out, so that their delegates stay alive while native code
		/// keeps their function pointers.
		/// </summary>
		private readonly InterfaceCallbackOwner _callbackOwner = new InterfaceCallbackOwner();

		public abstract HRESULT QueryInterface(ref Guid iid, out IntPtr outObject);

		public UInt32 AddRef()
		{
			return ++this._refCount;
		}

		/// <summary>
		/// Only decrements: reaching zero frees nothing here.
		/// </summary>
		public UInt32 Release()
		{
			return --this._refCount;
		}

		public void AddInterfaceCallback(IUnknown_Callback unknownCallback)
		{
			_callbackOwner.AddInterfaceCallback(unknownCallback);
		}
	}
	public abstract class CUnknown<I1, I2, I3, I4, I5, I6, I7> : CUnknown where I1 : IUnknown where I2 : IUnknown where I3 : IUnknown where I4 : IUnknown where I5 : IUnknown where I6 : IUnknown where I7 : IUnknown
	{
		/// <summary>
		/// Each successful call builds a new wrapper rather than reusing one, and adds one
		/// reference. On E_NOINTERFACE, outObject stays IntPtr.Zero and the count is unchanged.
		/// </summary>
		public override HRESULT QueryInterface(ref Guid iid, out IntPtr outObject)
		{
			outObject = IntPtr.Zero;
			if (iid.Equals(typeof(IUnknown).GUID))
			{
				// The one-parameter ToIntPtr picks the wrapper type from IUnknown's own name. The
				// branches below use the two-parameter form, so the wrapper is named after the
				// matched type parameter.
				outObject = this.ToIntPtr<IUnknown>();
			}
			else
			{
				if (iid.Equals(typeof(I1).GUID))
				{
					outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7>, I1>();
				}
				else
				{
					if (iid.Equals(typeof(I2).GUID))
					{
						outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7>, I2>();
					}
					else
					{
						if (iid.Equals(typeof(I3).GUID))
						{
							outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7>, I3>();
						}
						else
						{
							if (iid.Equals(typeof(I4).GUID))
							{
								outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7>, I4>();
							}
							else
							{
								if (iid.Equals(typeof(I5).GUID))
								{
									outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7>, I5>();
								}
								else
								{
									if (iid.Equals(typeof(I6).GUID))
									{
										outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7>, I6>();
									}
									else
									{
										if (iid.Equals(typeof(I7).GUID))
										{
											outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7>, I7>();
										}
										else
										{
											return HRESULT.E_NOINTERFACE;
										}
									}
								}
							}
						}
					}
				}
			}
			// Every successful query adds one reference, so the caller owes one Release per
			// pointer returned.
			this._refCount++;
			return HRESULT.S_OK;
		}
	}
	/// <summary>
	/// Same lookup as the seven-interface form, with an eighth type parameter checked last.
	/// </summary>
	public abstract class CUnknown<I1, I2, I3, I4, I5, I6, I7, I8> : CUnknown where I1 : IUnknown where I2 : IUnknown where I3 : IUnknown where I4 : IUnknown where I5 : IUnknown where I6 : IUnknown where I7 : IUnknown where I8 : IUnknown
	{
		public override HRESULT QueryInterface(ref Guid iid, out IntPtr outObject)
		{
			outObject = IntPtr.Zero;
			if (iid.Equals(typeof(IUnknown).GUID))
			{
				outObject = this.ToIntPtr<IUnknown>();
			}
			else
			{
				if (iid.Equals(typeof(I1).GUID))
				{
					outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7, I8>, I1>();
				}
				else
				{
					if (iid.Equals(typeof(I2).GUID))
					{
						outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7, I8>, I2>();
					}
					else
					{
						if (iid.Equals(typeof(I3).GUID))
						{
							outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7, I8>, I3>();
						}
						else
						{
							if (iid.Equals(typeof(I4).GUID))
							{
								outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7, I8>, I4>();
							}
							else
							{
								if (iid.Equals(typeof(I5).GUID))
								{
									outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7, I8>, I5>();
								}
								else
								{
									if (iid.Equals(typeof(I6).GUID))
									{
										outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7, I8>, I6>();
									}
									else
									{
										if (iid.Equals(typeof(I7).GUID))
										{
											outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7, I8>, I7>();
										}
										else
										{
											if (iid.Equals(typeof(I8).GUID))
											{
												outObject = this.ToIntPtr<CUnknown<I1, I2, I3, I4, I5, I6, I7, I8>, I8>();
											}
											else
											{
												return HRESULT.E_NOINTERFACE;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			this._refCount++;
			return HRESULT.S_OK;
		}
	}
}
