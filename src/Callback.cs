/*
 * Builds COM-style interface objects in unmanaged memory whose method slots call back into managed
 * implementations. IUnknown_Callback allocates one block that holds a pointer to a method table,
 * followed by the table itself. It fills the QueryInterface, AddRef and Release slots. Each
 * derived class then fills the slots after the reserved destructor slots, and a further derived
 * level appends its methods after those of its base. Every slot points to a private forwarder that
 * drops the native this pointer, calls the matching method on the stored managed Callback and
 * returns that result. The delegate behind each slot is kept in a field, and the object converts
 * implicitly to its native pointer so it can be handed to native code.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;



namespace P7ZipSharp
{
	///////////////////////////////////////////////////////////////////////////////
	// IUnknown interface

	/// <summary>
	/// COM-compliant IUnknown interface callback.
	/// </summary>
	public unsafe class IUnknown_Callback
	{
        /// <summary>
        /// The managed callback interface
        /// </summary>
        protected internal IUnknown Callback;

        /// <summary>Pointer to allocated native interface location</summary>
        public IntPtr NativePointer { get; private set; }

        /// <summary>Pointer to location in native allocation where method table resides</summary>
        protected IntPtr VtblPtr;

        /// <summary>
        /// These fields hold the delegates behind the three IUnknown slots. A pointer from
        /// Marshal.GetFunctionPointerForDelegate stays callable only while its delegate is alive,
        /// so these references must live as long as native code may call through the table.
        /// </summary>
        private IUnknown_QueryInterface _queryInterfaceCallback;
        private IUnknown_AddRef _addRefCallback;
        private IUnknown_Release _releaseCallback;

        /// <summary>
        /// Constructor for a default callback (no method overrides) with no managed callback. Implicit this object can be passed around as unmanaged implementation of the COM interface.
        /// </summary>
        public IUnknown_Callback()
            : this(null)
        {

        }

        /// <summary>
        /// Constructor for a default callback (no method overrides) with a managed callback object given. Implicit this object can be passed around as unmanaged implementation of the COM interface.
        /// </summary>
        /// <param name="callback">The managed callback object for this unmanaged interface.</param>
        public IUnknown_Callback(IUnknown callback)
            : this(callback, 0)
        {

        }

        /// <summary>
        /// Constructor for derived classes to override methods which are not present in IUnknown interface. Derived classes must implement and assign each Marshal.WriteIntPtr of methods they add.
        /// </summary>
        /// <param name="callback">The managed callback object for this unmanaged interface.</param>
        /// <param name="methodNumbers">Number of (overriden) methods.</param>
        public IUnknown_Callback(IUnknown callback, UInt32 methodNumbers)
        {
            // Every forwarder in this file dereferences this field without a check, including
            // QueryInterface, AddRef and Release, so it must hold a managed object before native
            // code calls any slot. The Cb properties of derived classes cast it to their own
            // interface.
            this.Callback = callback;
            // Allocate memory for (IUnknowns + methods) * size. (IUnknowns + methods) * sizeof(void*) + sizeof(void*) if we're in vtbl format.
            NativePointer = Marshal.AllocHGlobal((Int32)(IntPtr.Size * (4 + VTableLayoutDetector.GetDestructorsOffset() + methodNumbers)));
            // The block starts with one word at NativePointer that holds the table address. The
            // table follows it: three IUnknown slots, then GetDestructorsOffset() reserved slots,
            // then methodNumbers derived slots, which is the 4 + offset + methodNumbers words
            // allocated. For example, with 8-byte pointers, an offset of 0 and methodNumbers 2,
            // the block is 48 bytes. The table starts at byte 8 with QueryInterface, AddRef at 16,
            // Release at 24, and the derived methods at 32 and 40.
            VtblPtr = IntPtr.Add(NativePointer, IntPtr.Size);
            // Native callers treat NativePointer as an interface pointer, that is, a pointer to a
            // word holding the method table address. This indirection must therefore be in place
            // before the pointer is handed out.
            Marshal.WriteIntPtr(NativePointer, VtblPtr);

            // Slots 0 to 2 follow IUnknown order. The reserved slots after them are not written
            // here, and derived methods start at index 3 plus the offset.
            _queryInterfaceCallback = QueryInterface;
            Marshal.WriteIntPtr(VtblPtr, Marshal.GetFunctionPointerForDelegate(_queryInterfaceCallback));
            _addRefCallback = AddRef;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_addRefCallback));
            _releaseCallback = Release;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, IntPtr.Size * 2), Marshal.GetFunctionPointerForDelegate(_releaseCallback));
        }
    
        /// <summary>
        ///  Convenience operator to emit the unmanaged implementation pointer.
        /// </summary>
        /// <param name="i">The managad callback to retrieve the unmanaged implementation pointer from.</param>
        /// <returns></returns>
        public static implicit operator IntPtr(IUnknown_Callback i)
        {
            // Lets the object be passed wherever native code expects the interface pointer. A null
            // object throws NullReferenceException here instead of yielding IntPtr.Zero.
            return i.NativePointer;
        }

        /// <summary>
        /// In each forwarder the first parameter is the native this pointer. It is ignored because
        /// this managed object already knows its target. The HRESULT or count from the managed side
        /// goes back to native code unchanged.
        /// </summary>
        private HRESULT QueryInterface(IntPtr unknown, ref Guid iid, out IntPtr outObject)
        {
            return Callback.QueryInterface(ref iid, out outObject);
        }

        private UInt32 AddRef(IntPtr unknown)
        {
            return Callback.AddRef();
        }

        private UInt32 Release(IntPtr unknown)
        {
            return Callback.Release();
        }
    }

	#region Callback

	/// <summary>
	/// Exposes a managed ISequentialInStream to native code, with Read in the first slot after the
	/// reserved ones. IInStream_Callback derives from this class and appends Seek.
	/// </summary>
	public unsafe class ISequentialInStream_Callback : IUnknown_Callback
	{
		/// <summary>
		/// Delegate behind the Read slot, kept in a field for the same lifetime reason as the
		/// IUnknown delegates.
		/// </summary>
		private readonly ISequentialInStream_Read _readCallback;

		private ISequentialInStream Cb
		{
			get
			{
				return (ISequentialInStream)Callback;
			}
		}

		/// <summary>
		/// The value 1 covers Read alone. A derived class passes its total method count instead, as
		/// IInStream_Callback does with 2, so the base allocation has room for every appended slot.
		/// </summary>
		public ISequentialInStream_Callback(ISequentialInStream callback) : this(callback, 1) { }
		public ISequentialInStream_Callback(ISequentialInStream callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
		{
            // Index of the first method slot after IUnknown and the reserved slots. For example,
            // with an offset of 2 it is 5, so Read is written 5 pointer-sizes past VtblPtr.
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._readCallback = Read;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._readCallback));
		}

		//*****SequentialInStreamCalls******
		private HRESULT Read(
			[In] IntPtr sequentialInStream,
			[Out] IntPtr data,
			[In] UInt32 size,
			[Out] out UInt32 processedSize
			)
		{
			// Passes the native buffer pointer and size straight through, and the processedSize
			// that the managed Read sets is written back to the native caller through the out
			// parameter.
			return Cb.Read(data, size, out processedSize);
		}
	}


	/// <summary>
	/// Exposes a managed ISequentialOutStream to native code, with Write in the first method slot.
	/// IOutStream_Callback extends it with Seek and SetSize.
	/// </summary>
	public unsafe class ISequentialOutStream_Callback : IUnknown_Callback
	{
		// Function pointers stored to avoid the GC prematurely kill the delegates that ARE referenced by unmanaged QI's.
		private readonly ISequentialOutStream_Write _writeCallback;

		private ISequentialOutStream Cb
		{
			get
			{
				return (ISequentialOutStream)Callback;
			}
		}

		/// <summary>
		/// The value 1 covers Write alone. The IOutStream_Callback chain passes 3 through this
		/// constructor instead, so the allocation also fits Seek and SetSize.
		/// </summary>
		public ISequentialOutStream_Callback(ISequentialOutStream callback) : this(callback, 1) { }
		public ISequentialOutStream_Callback(ISequentialOutStream callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
		{
            // Same base index as the input side. Write must stay at this slot because
            // IOutStream_Callback writes its own methods after it, at i+1 and i+2.
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._writeCallback = Write;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._writeCallback));
		}

		//*****SequentialOutStreamCalls******
		private HRESULT Write(
			[In] IntPtr sequentialOutStream,
			[In] IntPtr data,
			[In] UInt32 size,
			[Out] out UInt32 processedSize
			)
		{
			// Returns the HRESULT that the managed Write produces, and processedSize is marshalled
			// back through the out parameter.
			return Cb.Write(data, size, out processedSize);
		}



	}
	#endregion

    /// <summary>
    /// Adds Seek after the Read slot that its base writes, so the table holds Read at i and Seek at
    /// i+1.
    /// </summary>
    public unsafe class IInStream_Callback : ISequentialInStream_Callback
    {
        // Function pointers stored to avoid the GC prematurely kill the delegates that ARE referenced by unmanaged QI's.
        private readonly IInStream_Seek _seekCallback;

        private IInStream Cb
        {
            get
            {
                return (IInStream)Callback;
            }
        }

        /// <summary>
        /// The value 2 counts Read plus Seek. The base constructors allocate using this total and
        /// write Read first, and only then does this constructor write Seek.
        /// </summary>
        public IInStream_Callback(IInStream callback) : this(callback, 2) { }
        public IInStream_Callback(IInStream callback, UInt32 methodNumbers)
            : base(callback, methodNumbers)
        {
            // Recomputes the same i as the base. Using i+1 keeps Seek from overwriting the Read
            // slot.
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._seekCallback = Seek;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i+1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._seekCallback));
        }

        //*****InStreamCalls******
        private HRESULT Seek(
                [In] IntPtr inStream,
                [In] Int64 offset,
                [In] UInt32 seekOrigin,
                [Out] IntPtr newPosition
            )
        {
            // newPosition arrives as a raw pointer and is passed on unchanged, so the managed Seek
            // receives the caller's pointer rather than a value.
            return Cb.Seek(offset, seekOrigin, newPosition);
        }
    }

    /// <summary>
    /// Extends the Write table with Seek at i+1 and SetSize at i+2. The count 3 is the total of all
    /// three methods.
    /// </summary>
    public unsafe class IOutStream_Callback : ISequentialOutStream_Callback
    {
        // Function pointers stored to avoid the GC prematurely kill the delegates that ARE referenced by unmanaged QI's.
        private readonly IOutStream_Seek _seekCallback;
        private readonly IOutStream_SetSize _setSizeCallback;

        private IOutStream Cb
        {
            get
            {
                return (IOutStream)Callback;
            }
        }

        public IOutStream_Callback(IOutStream callback) : this(callback, 3) { }
        public IOutStream_Callback(IOutStream callback, UInt32 methodNumbers)
            : base(callback, methodNumbers)
        {
            // By the time this runs, the base constructor has already placed Write at slot i.
            // These two writes must use the distinct higher offsets i+1 and i+2.
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._seekCallback = Seek;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i+1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._seekCallback));
            this._setSizeCallback = SetSize;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i+2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setSizeCallback));
        }

        //*****OutStreamCalls******
        private HRESULT Seek(
                [In] IntPtr outStream,
                [In] Int64 offset,
                [In] UInt32 seekOrigin,
                [Out] IntPtr newPosition
            )
        {
            return Cb.Seek(offset, seekOrigin, newPosition);
        }


        private HRESULT SetSize(
                [In] IntPtr outStream,
                [In] UInt64 newSize
            )
        {
            return Cb.SetSize(newSize);
        }
    }

    /// <summary>
    /// Single-method interface with GetStream in the first slot after the reserved ones. The stream
    /// for an index comes back from the managed side as a raw pointer.
    /// </summary>
    public unsafe class IInArchiveGetStream_Callback : IUnknown_Callback
    {
        private readonly IInArchiveGetStream_GetStream _getStreamCallback;

        private IInArchiveGetStream Cb
        {
          get
          {
            return (IInArchiveGetStream)this.Callback;
          }
        }

        public IInArchiveGetStream_Callback(IInArchiveGetStream callback)
          : this(callback, 1U)
        {
        }

        public IInArchiveGetStream_Callback(IInArchiveGetStream callback, UInt32 methodNumbers)
          : base(callback, methodNumbers)
        {
          var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
          this._getStreamCallback = this.GetStream;
          Marshal.WriteIntPtr(IntPtr.Add(this.VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getStreamCallback));
        }

        /// <summary>
        /// index is passed through unchanged, and the out pointer set by the managed GetStream
        /// becomes the native caller's stream pointer, with no wrapping here.
        /// </summary>
        private HRESULT GetStream(IntPtr inArchiveGetStream, UInt32 index, out IntPtr stream)
        {
          return this.Cb.GetStream(index, out stream);
        }
    }

    /// <summary>
    /// Exposes SetTotal at slot i and SetCompleted at slot i+1, in that order. The count 2 matches
    /// these two writes.
    /// </summary>
    public unsafe class IProgress_Callback : IUnknown_Callback
	{
		// Function pointers stored to avoid the GC prematurely kill the delegates that ARE referenced by unmanaged QI's.
		private readonly IProgress_SetTotal _setTotalCallback;
		private readonly IProgress_SetCompleted _setCompletedCallback;

		private IProgress Cb
		{
			get
			{
				return (IProgress)Callback;
			}
		}

		public IProgress_Callback(IProgress callback) : this(callback, 2) { }
		public IProgress_Callback(IProgress callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
		{
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._setTotalCallback = SetTotal;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setTotalCallback));

			this._setCompletedCallback = SetCompleted;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i+1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setCompletedCallback));
		}
		//******ProgressCallbacks*******
		private HRESULT SetTotal(
				[In] IntPtr progress,
				[In] UInt64 total
			)
		{
			return this.Cb.SetTotal(total);
		}

		/// <summary>
		/// completeValue is forwarded as a raw pointer without being read here, so the managed
		/// SetCompleted receives the address rather than the value.
		/// </summary>
		private HRESULT SetCompleted(
				[In] IntPtr progress,
				[In] IntPtr completeValue
			)
		{
			return Cb.SetCompleted(completeValue);
		}

	}

	/// <summary>
	/// Exposes a managed ISetProperties whose single method receives native name pointers and
	/// property values and converts them before the managed call.
	/// </summary>
	public unsafe class ISetProperties_Callback : IUnknown_Callback
	{
		// Function pointers stored to avoid the GC prematurely kill the delegates that ARE referenced by unmanaged QI's.
		private readonly ISetProperties_SetProperties_U2M _setPropertiesCallback;

		private ISetProperties Cb
		{
			get
			{
				return (ISetProperties)Callback;
			}
		}

		public ISetProperties_Callback(ISetProperties callback) : this(callback, 1) { }
		public ISetProperties_Callback(ISetProperties callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
		{
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._setPropertiesCallback = SetProperties;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setPropertiesCallback));
		}
		//**********SetPropertiesCalls********

		private HRESULT SetProperties(IntPtr setProperties,
			[In] IntPtr[] names,
			[In] U2M_PROPVARIANT[] values,
			[In] UInt32 numProps)
		{
            // Rebuilds each incoming property as an M2U_PROPVARIANT, keeping vt and the 64-bit
            // QuadPart of the union. The array length comes from numProps while the loop runs over
            // values.Length, so values must not hold more than numProps entries. For example, with
            // two properties both sizes are 2, and the loop fills newValues[0] and newValues[1].
            M2U_PROPVARIANT[] newValues = new M2U_PROPVARIANT[numProps];
            for (int i = 0; i < values.Length; i++)
            {
                var oldProp = values[i];
                newValues[i] = new M2U_PROPVARIANT
                {
                    vt = oldProp.vt,
                    unionMember = oldProp.uhVal.QuadPart,
                };
            }

            // Each name pointer is turned into a managed string through WideStringMarshaler before
            // the call. The converted names, the rebuilt values and the original count then go to
            // the managed SetProperties.
            return Cb.SetProperties(Array.ConvertAll(names, name => (string)WideStringMarshaler.GetInstance(null).MarshalNativeToManaged(name)), newValues, numProps);
		}
	}

	/// <summary>
	/// Exposes UpdateItems at slot i and GetFileTimeType at slot i+1. The count 2 matches these two
	/// writes.
	/// </summary>
	public unsafe class IOutArchive_Callback : IUnknown_Callback
	{
		// Function pointers stored to avoid the GC prematurely kill the delegates that ARE referenced by unmanaged QI's.
		private readonly IOutArchive_UpdateItems _updateItemsCallback;
        private readonly IOutArchive_GetFileTimeType _getFileTimeTypeCallback;

		private IOutArchive Cb
		{
			get
			{
				return (IOutArchive)Callback;
			}
		}

		public IOutArchive_Callback(IOutArchive callback) : this(callback, 2) { }
		public IOutArchive_Callback(IOutArchive callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
		{
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._updateItemsCallback = UpdateItems;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._updateItemsCallback));

            this._getFileTimeTypeCallback = GetFileTimeType;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i+1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getFileTimeTypeCallback));
		}
		//********OutArchiveCalls*********
		private HRESULT UpdateItems(
			[In] IntPtr outArchive,
			[In] IntPtr outStream,
			[In] UInt32 numItems,
			[In] IntPtr updateCallback
            )
		{
			// The output stream and the update callback stay raw native pointers, and they are not
			// wrapped or reference-counted here before reaching the managed UpdateItems.
			return Cb.UpdateItems(
					outStream,
					numItems,
					updateCallback
					);
		}

        private HRESULT GetFileTimeType(
            [In] IntPtr outArchive,
            [Out] out UInt32 type
            )
        {
            // The managed side sets type, and it is marshalled back to the native caller through
            // the out parameter along with the HRESULT.
            return Cb.GetFileTimeType(out type);
        }

	}

	/// <summary>
	/// Single-method interface whose only slot forwards a native codecs-info pointer to the managed
	/// implementation.
	/// </summary>
	public unsafe class ISetCompressCodecsInfo_Callback : IUnknown_Callback
	{
		// Function pointers stored to avoid the GC prematurely kill the delegates that ARE referenced by unmanaged QI's.
		private readonly ISetCompressCodecsInfo_SetCompressCodecsInfo _setCompressCodecsInfoCallback;

		private ISetCompressCodecsInfo Cb
		{
			get
			{
				return (ISetCompressCodecsInfo)Callback;
			}
		}

		public ISetCompressCodecsInfo_Callback(ISetCompressCodecsInfo callback)
			: this(callback, 1) { }
		public ISetCompressCodecsInfo_Callback(ISetCompressCodecsInfo callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
		{
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._setCompressCodecsInfoCallback = this.SetCompressCodecsInfo;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setCompressCodecsInfoCallback));
		}
		//**********SetCompresCodecsCall******
		private HRESULT SetCompressCodecsInfo(IntPtr setCompressCodecsInfo,
									  IntPtr compressCodecsInfo)
		{
			// compressCodecsInfo is a native interface pointer that is passed on without wrapping
			// or reference counting here.
			return Cb.SetCompressCodecsInfo(compressCodecsInfo);
		}



	}

	/// <summary>
	/// Exposes four methods in the fixed order UseExtractToStream, GetStream7, PrepareOperation7
	/// and SetOperationResult7, at slots i through i+3.
	/// </summary>
	public unsafe class IFolderExtractToStreamCallback_Callback : IUnknown_Callback
	{
		// Function pointers stored to avoid GC or other weirdness which may happen otherwise.
		private readonly IFolderExtractToStreamCallback_UseExtractToStream _useExtractToStreamCallback;
		private readonly IFolderExtractToStreamCallback_GetStream7 _getStream7Callback;
		private readonly IFolderExtractToStreamCallback_PrepareOperation7 _prepareOperation7Callback;
		private readonly IFolderExtractToStreamCallback_SetOperationResult7 _setOperationResult7Callback;



		private IFolderExtractToStreamCallback Cb
		{
			get
			{
				return (IFolderExtractToStreamCallback)Callback;
			}
		}

		/// <summary>
		/// The value 4 matches the four slots written by the next constructor. A further derived
		/// class would pass a larger total here.
		/// </summary>
		public IFolderExtractToStreamCallback_Callback(
					IFolderExtractToStreamCallback callback)
			: this(callback, 4)
		{

		}
		public IFolderExtractToStreamCallback_Callback(
					IFolderExtractToStreamCallback callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
		{
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();

			this._useExtractToStreamCallback = this.UseExtractToStream;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._useExtractToStreamCallback));

			this._getStream7Callback = this.GetStream7;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getStream7Callback));

			this._prepareOperation7Callback = PrepareOperation7;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._prepareOperation7Callback));

			this._setOperationResult7Callback = SetOperationResult7;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 3) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setOperationResult7Callback));
		}
		private HRESULT UseExtractToStream(
			[In] IntPtr folderExtractToStreamCallback,
			[Out] out Int32 res)
		{
			return Cb.UseExtractToStream(out res);
		}


        /// <summary>
        /// Forwards every argument except the native this pointer, in the same order. outStream is
        /// set by the managed side and returned to the native caller as a raw pointer.
        /// </summary>
        private HRESULT GetStream7(
            [In] IntPtr folderExtractToStreamCallback,
            string name,
            [In] Int32 isDir,
            [Out] out IntPtr outStream,
            Int32 askExtractMode,
            [In] IntPtr getProp 
            )
        {
            return Cb.GetStream7(name, isDir, out outStream, askExtractMode, getProp);
        }

        private HRESULT PrepareOperation7(
            [In] IntPtr folderExtractToStreamCallback,
            [In] Int32 askExtractMode
            )
        {
            return Cb.PrepareOperation7(askExtractMode);
        }

        /// <summary>
        /// Both the result code and the encrypted flag reach the managed SetOperationResult7 as
        /// unchanged Int32 values.
        /// </summary>
        private HRESULT SetOperationResult7(
            [In] IntPtr folderExtractToStreamCallback,
            [In] Int32 resultEOperationResult,
            [In] Int32 encrypted
            )
        {
            return Cb.SetOperationResult7(resultEOperationResult, encrypted);
        }
	}

	/// <summary>
	/// Exposes GetNumHashers, GetHasherProp and CreateHasher at slots i, i+1 and i+2.
	/// </summary>
	public unsafe class IHashers_Callback : IUnknown_Callback
	{
		// Function pointers stored to avoid GC or other weirdness which may happen otherwise.
		private readonly IHashers_GetNumHashers _getNumHashersCallback;
		private readonly IHashers_GetHasherProp _getHasherPropCallback;
		private readonly IHashers_CreateHasher _createHasherCallback;

		private IHashers Cb
		{
			get
			{
				return (IHashers)Callback;
			}
		}

		public IHashers_Callback(
					IHashers callback)
			: this(callback, 3)
		{

		}
		public IHashers_Callback(
					IHashers callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
		{
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();

			this._getNumHashersCallback = this.GetNumHashers;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getNumHashersCallback));

			this._getHasherPropCallback = this.GetHasherProp;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getHasherPropCallback));

			this._createHasherCallback = this.CreateHasher;
			Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._createHasherCallback));
		}
		/// <summary>
		/// Returns the count itself instead of an HRESULT, so native callers read this slot's
		/// return value as the number of hashers.
		/// </summary>
		private UInt32 GetNumHashers(
			[In] IntPtr hashers)
		{
			return Cb.GetNumHashers();
		}

		private HRESULT GetHasherProp(
			[In] IntPtr hashers,
			[In] UInt32 index,
			[In] UInt32 propID,
			ref U2M_PROPVARIANT prop)
		{
			// prop is passed by reference, so the managed GetHasherProp fills the caller's
			// U2M_PROPVARIANT in place.
			return Cb.GetHasherProp(index, propID, ref prop);
		}

		private HRESULT CreateHasher(
			[In] IntPtr hashers,
			[In] UInt32 index,
			[Out] out IntPtr hasher)
		{
			// The managed CreateHasher sets hasher, and that pointer goes back to the native
			// caller unchanged.
			return Cb.CreateHasher(index, out hasher);
		}
	}

	/// <summary>
	/// Exposes a managed IInArchive through ten method slots. Property getters convert their values
	/// from U2M to M2U layout before returning them.
	/// </summary>
	public unsafe class IInArchive_Callback : IUnknown_Callback
	{
		// Function pointers stored to avoid GC or other weirdness which may happen otherwise.
		private readonly IInArchive_Open _openCallback;
		private readonly IInArchive_Close _closeCallback;
		private readonly IInArchive_GetNumberOfItems _getNumberOfItemsCallback;
		private readonly IInArchive_GetProperty_M2U _getPropertyCallback;
		private readonly IInArchive_Extract _extractCallback;
		private readonly IInArchive_GetArchiveProperty_M2U _getArchivePropertyCallback;
		private readonly IInArchive_GetNumberOfProperties _getNumberOfPropertiesCallback;
		private readonly IInArchive_GetPropertyInfo _getPropertyInfoCallback;
		private readonly IInArchive_GetNumberOfArchiveProperties _getNumberOfArchivePropertiesCallback;
		private readonly IInArchive_GetArchivePropertyInfo _getArchivePropertyInfoCallback;

		private IInArchive Cb
		{
			get
			{
				return (IInArchive)Callback;
			}
		}

		/// <summary>
		/// The value 10 matches the ten slots written below, i through i+9.
		/// </summary>
		public IInArchive_Callback(IInArchive callback) : this(callback, 10) { }
		public IInArchive_Callback(IInArchive callback, UInt32 methodNumbers)
			: base(callback, methodNumbers)
        {

            // Native callers index the table by the slot order below. Moving or dropping any line
            // shifts every later method onto the wrong slot.
            var i = 3 + VTableLayoutDetector.GetDestructorsOffset();
            this._openCallback = Open;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, i * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._openCallback));

            this._closeCallback = Close;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._closeCallback));

            this._getNumberOfItemsCallback = GetNumberOfItems;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getNumberOfItemsCallback));

            this._getPropertyCallback = GetProperty;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 3) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getPropertyCallback));

            this._extractCallback = Extract;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 4) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._extractCallback));

            this._getArchivePropertyCallback = GetArchiveProperty;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 5) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getArchivePropertyCallback));

            this._getNumberOfPropertiesCallback = GetNumberOfProperties;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 6) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getNumberOfPropertiesCallback));

            this._getPropertyInfoCallback = GetPropertyInfo;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 7) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getPropertyInfoCallback));

            this._getNumberOfArchivePropertiesCallback = GetNumberOfArchiveProperties;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 8) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getNumberOfArchivePropertiesCallback));

            this._getArchivePropertyInfoCallback = GetArchivePropertyInfo;
            Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (i + 9) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getArchivePropertyInfoCallback));
        }

        private HRESULT Open(
                IntPtr inArchive,
                IntPtr stream,
                IntPtr maxCheckStartPosition,
                IntPtr openCallback
            )
        {
            // The stream, the maxCheckStartPosition pointer and the open callback are all
            // forwarded as raw pointers, and none of them is dereferenced here.
            return Cb.Open(stream, maxCheckStartPosition, openCallback);
        }

        private HRESULT Close(
                IntPtr inArchive
            )
        {
            return Cb.Close();
        }

        private HRESULT GetNumberOfItems(
                IntPtr inArchive,
                [Out] out UInt32 numItems
            )
        {
            return Cb.GetNumberOfItems(out numItems);
        }

        private HRESULT GetProperty(
                        IntPtr inArchive,
                        [In] UInt32 index,
                        [In] UInt32 propID,
                        [Out] out M2U_PROPVARIANT prop
            )
        {
            // The managed call fills a U2M value, which is rebuilt as M2U from vt and the 64-bit
            // QuadPart so the out parameter has the layout native callers read. For example, if
            // the managed side sets uhVal.QuadPart to 5, the native caller receives the same vt
            // with unionMember 5.
            var result = Cb.GetProperty(index, propID, out var uProp);
  
            prop = new M2U_PROPVARIANT()
            {
              vt = uProp.vt,
              unionMember = uProp.uhVal.QuadPart
            };
            // The HRESULT is returned only after prop is set, so prop is converted even when the
            // managed call reports failure.
            return result;
        }

        private HRESULT Extract(
                        IntPtr inArchive,
                        [In] UInt32[] indices,
                        [In] UInt32 numItems,
                        [In] Int32 testMode,
                        IntPtr extractCallback
                    )
        {
            // indices, numItems, testMode and the extract callback pointer pass through to the
            // managed Extract unchanged.
            return Cb.Extract(indices, numItems, testMode, extractCallback);
        }

        private HRESULT GetArchiveProperty(
                        IntPtr inArchive,
                        [In] UInt32 propID,
                        [Out] out M2U_PROPVARIANT prop
            )
        {
            // Same conversion as GetProperty, applied to archive-level properties: vt and QuadPart
            // are copied into the M2U value before the HRESULT is returned.
            var result = Cb.GetArchiveProperty(propID, out var uProp);
            prop = new M2U_PROPVARIANT()
            {
              vt = uProp.vt,
              unionMember = uProp.uhVal.QuadPart
            };
            return result;
        }

        private HRESULT GetNumberOfProperties(
                IntPtr inArchive,
                [Out] out UInt32 numProps
            )
        {
            return Cb.GetNumberOfProperties(out numProps);
        }

        private HRESULT GetPropertyInfo(
                IntPtr inArchive,
                [In] UInt32 index,
                [Out] out IntPtr name,
                [Out] out UInt32 propID,
                [Out] out VARTYPE varType
            )
        {
            // name goes back to the native caller as the raw pointer the managed side produced,
            // and nothing is allocated or converted here.
            return Cb.GetPropertyInfo(index, out name, out propID, out varType);
        }

        private HRESULT GetNumberOfArchiveProperties(
                IntPtr inArchive,
                [Out] out UInt32 numProps
            )
        {
            return Cb.GetNumberOfArchiveProperties(out numProps);
        }

        private HRESULT GetArchivePropertyInfo(
                IntPtr inArchive,
                [In] UInt32 index,
                [Out] out IntPtr name,
                [Out] out UInt32 propID,
                [Out] out VARTYPE varType
            )
        {
            // Archive-level counterpart of GetPropertyInfo, and it also returns the name pointer,
            // property id and type exactly as the managed side sets them.
            return Cb.GetArchivePropertyInfo(index, out name, out propID, out varType);
        }
    }
}
