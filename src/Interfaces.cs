/*
 * Lets native callers reach managed archive-interface implementations by filling a native vtable
 * with function pointers to managed delegates. Each constructor passes the implementation and a
 * method count to its base. It then writes one pointer per method, starting at slot startIndex
 * plus the offset from VTableLayoutDetector and counting upward in declaration order. Native code
 * calls each delegate with its object pointer as the first argument. The wrapper ignores that
 * pointer and forwards the other arguments to the implementation through Cb, returning its HRESULT
 * unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp {
public class IStreamGetSize_Callback : IUnknown_Callback {
	/// <summary>
	/// The default count of 1 matches the single slot written below.
	/// </summary>
	public IStreamGetSize_Callback(IStreamGetSize callback) : this(callback, 1) { }

	public IStreamGetSize_Callback(IStreamGetSize callback, uint methodNumbers) : base(callback, methodNumbers) {
		// Slot 3 is the first slot after QueryInterface, AddRef and Release. With a detector
		// offset of 0 in a 64-bit process, the pointer lands 3 * 8 = 24 bytes past VtblPtr; with
		// an offset of 2, it lands at 40.
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		// The delegate is stored in a field before its pointer is taken. A delegate held only by a
		// local could be collected while native code still calls through the pointer.
		this._getSizeCallback = GetSize;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, index * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getSizeCallback));
	}

	/// <summary>
	/// Recasts the callback the base holds on each call; it is the IStreamGetSize given to the
	/// constructor.
	/// </summary>
	private IStreamGetSize Cb => (IStreamGetSize)Callback;
	private IStreamGetSize_GetSize _getSizeCallback;

	/// <summary>
	/// The size comes straight from the implementation; nothing here adjusts or checks it.
	/// </summary>
	private HRESULT GetSize(IntPtr streamGetSize, out ulong size) {
		return this.Cb.GetSize(out size);
	}
}

public class IArchiveAllowTail_Callback : IUnknown_Callback {
	public IArchiveAllowTail_Callback(IArchiveAllowTail callback) : this(callback, 1) { }

	public IArchiveAllowTail_Callback(IArchiveAllowTail callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		this._allowTailCallback = AllowTail;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, index * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._allowTailCallback));
	}

	private IArchiveAllowTail Cb => (IArchiveAllowTail)Callback;
	private IArchiveAllowTail_AllowTail _allowTailCallback;

	/// <summary>
	/// allowTail is passed on as the raw int, so any nonzero value reaches the implementation
	/// unchanged.
	/// </summary>
	private HRESULT AllowTail(IntPtr archiveAllowTail, int allowTail) {
		return this.Cb.AllowTail(allowTail);
	}
}

public class IArchiveExtractCallback_Callback : IProgress_Callback {
	public IArchiveExtractCallback_Callback(IArchiveExtractCallback callback) : this(callback, 5) { }

	public IArchiveExtractCallback_Callback(IArchiveExtractCallback callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		this._getStreamCallback = GetStream;
		// Writes start at index + 2, so this constructor leaves the first two method slots
		// unwritten. GetStream, PrepareOperation and SetOperationResult take the last three of the
		// default five, for example slots 5 to 7 when the detector offset is 0.
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getStreamCallback));

		this._prepareOperationCallback = PrepareOperation;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 3) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._prepareOperationCallback));

		this._setOperationResultCallback = SetOperationResult;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 4) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setOperationResultCallback));
	}

	private IArchiveExtractCallback Cb => (IArchiveExtractCallback)Callback;
	private IArchiveExtractCallback_GetStream _getStreamCallback;
	private IArchiveExtractCallback_PrepareOperation _prepareOperationCallback;
	private IArchiveExtractCallback_SetOperationResult _setOperationResultCallback;

	/// <summary>
	/// outStream is whatever pointer the implementation sets; the wrapper neither checks it nor
	/// adds a reference to it.
	/// </summary>
	public HRESULT GetStream(IntPtr archiveExtractCallback, uint index, out IntPtr outStream, Int32 askExtractMode) {
		return this.Cb.GetStream(index, out outStream, askExtractMode);
	}

	public HRESULT PrepareOperation(IntPtr archiveExtractCallback, Int32 askExtractMode) {
		return this.Cb.PrepareOperation(askExtractMode);
	}

	public HRESULT SetOperationResult(IntPtr archiveExtractCallback, Int32 opRes) {
		return this.Cb.SetOperationResult(opRes);
	}
}

public class IArchiveExtractCallbackMessage_Callback : IProgress_Callback {
	public IArchiveExtractCallbackMessage_Callback(IArchiveExtractCallbackMessage callback) : this(callback, 3) { }

	public IArchiveExtractCallbackMessage_Callback(IArchiveExtractCallbackMessage callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		this._reportExtractResultCallback = ReportExtractResult;
		// Only one slot is written, at index + 2, after the two method slots not touched here. The
		// default count of 3 is those two plus this one.
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._reportExtractResultCallback));
	}

	private IArchiveExtractCallbackMessage Cb => (IArchiveExtractCallbackMessage)Callback;
	private IArchiveExtractCallbackMessage_ReportExtractResult _reportExtractResultCallback;

	public HRESULT ReportExtractResult(IntPtr archiveExtractCallbackMessage, UInt32 indexType, UInt32 index, Int32 opRes) {
		return this.Cb.ReportExtractResult(indexType, index, opRes);
	}
}

public class IArchiveGetRawProps_Callback : IUnknown_Callback {
	/// <summary>
	/// The default count of 4 matches the four slots written below.
	/// </summary>
	public IArchiveGetRawProps_Callback(IArchiveGetRawProps callback) : this(callback, 4) { }

	public IArchiveGetRawProps_Callback(IArchiveGetRawProps callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		// Four consecutive slots from index, in the order GetParent, GetRawProp, GetNumRawProps,
		// GetRawPropInfo. Reordering these writes would send native calls to the wrong method.
		this._getParentCallback = GetParent;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, index * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getParentCallback));

		this._getRawPropCallback = GetRawProp;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getRawPropCallback));

		this._getNumRawPropsCallback = GetNumRawProps;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getNumRawPropsCallback));

		this._getRawPropInfoCallback = GetRawPropInfo;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 3) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getRawPropInfoCallback));
	}

	private IArchiveGetRawProps Cb => (IArchiveGetRawProps)Callback;
	private IArchiveGetRawProps_GetParent _getParentCallback;
	private IArchiveGetRawProps_GetRawProp _getRawPropCallback;
	private IArchiveGetRawProps_GetNumRawProps _getNumRawPropsCallback;
	private IArchiveGetRawProps_GetRawPropInfo _getRawPropInfoCallback;

	public HRESULT GetParent(IntPtr archiveGetRawProps, UInt32 index, out UInt32 parent, out UInt32 parentType) {
		return this.Cb.GetParent(index, out parent, out parentType);
	}

	/// <summary>
	/// data comes back as the raw pointer from the implementation, with no copy made here.
	/// </summary>
	public HRESULT GetRawProp(IntPtr archiveGetRawProps, UInt32 index, UInt32 propID, out IntPtr data, out UInt32 dataSize, out UInt32 propType) {
		return this.Cb.GetRawProp(index, propID, out data, out dataSize, out propType);
	}

	public HRESULT GetNumRawProps(IntPtr archiveGetRawProps, out UInt32 numProps) {
		return this.Cb.GetNumRawProps(out numProps);
	}

	public HRESULT GetRawPropInfo(IntPtr archiveGetRawProps, UInt32 index, out IntPtr name, out UInt32 propID) {
		return this.Cb.GetRawPropInfo(index, out name, out propID);
	}
}

public class IArchiveGetRootProps_Callback : IUnknown_Callback {
	/// <summary>
	/// The default count of 2 matches the two slots written below.
	/// </summary>
	public IArchiveGetRootProps_Callback(IArchiveGetRootProps callback) : this(callback, 2) { }

	public IArchiveGetRootProps_Callback(IArchiveGetRootProps callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		this._getRootPropCallback = GetRootProp;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, index * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getRootPropCallback));

		this._getRootRawPropCallback = GetRootRawProp;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._getRootRawPropCallback));
	}

	private IArchiveGetRootProps Cb => (IArchiveGetRootProps)Callback;
	private IArchiveGetRootProps_GetRootProp_M2U _getRootPropCallback;
	private IArchiveGetRootProps_GetRootRawProp _getRootRawPropCallback;

	/// <summary>
	/// Converts between the two PROPVARIANT layouts: only vt and uhVal.QuadPart are copied, into vt
	/// and unionMember. prop is built even when res is a failure code, from whatever the
	/// implementation left in uvprop.
	/// </summary>
	public HRESULT GetRootProp(IntPtr archiveGetRootProps, uint propID, out M2U_PROPVARIANT prop) {
		U2M_PROPVARIANT uvprop;
		var res = this.Cb.GetRootProp(propID, out uvprop);
		prop = new M2U_PROPVARIANT {vt = uvprop.vt, unionMember = uvprop.uhVal.QuadPart};
		return res;
	}

	public HRESULT GetRootRawProp(IntPtr archiveGetRootProps, uint propID, out IntPtr data, out uint dataSize, out uint propType) {
		return this.Cb.GetRootRawProp(propID, out data, out dataSize, out propType);
	}
}

public class IArchiveKeepModeForNextOpen_Callback : IUnknown_Callback {
	public IArchiveKeepModeForNextOpen_Callback(IArchiveKeepModeForNextOpen callback) : this(callback, 1) { }

	public IArchiveKeepModeForNextOpen_Callback(IArchiveKeepModeForNextOpen callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		this._keepModeForNextOpenCallback = KeepModeForNextOpen;
		// Same single-slot placement as IStreamGetSize_Callback.
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, index * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._keepModeForNextOpenCallback));
	}

	private IArchiveKeepModeForNextOpen Cb => (IArchiveKeepModeForNextOpen)Callback;
	private IArchiveKeepModeForNextOpen_KeepModeForNextOpen _keepModeForNextOpenCallback;

	private HRESULT KeepModeForNextOpen(IntPtr archiveKeepModeForNextOpen) {
		return this.Cb.KeepModeForNextOpen();
	}
}

public class IArchiveOpenCallback_Callback : IUnknown_Callback {
	public IArchiveOpenCallback_Callback(IArchiveOpenCallback callback) : this(callback, 2) { }

	public IArchiveOpenCallback_Callback(IArchiveOpenCallback callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		this._setTotalCallback = SetTotal;
		// SetTotal goes at index and SetCompleted right after it; native code depends on this
		// order.
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, index * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setTotalCallback));

		this._setCompletedCallback = SetCompleted;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (index + 1) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setCompletedCallback));
	}

	private IArchiveOpenCallback Cb => (IArchiveOpenCallback)Callback;
	private IArchiveOpenCallback_SetTotal _setTotalCallback;
	private IArchiveOpenCallback_SetCompleted _setCompletedCallback;

	/// <summary>
	/// files and bytes are forwarded as raw pointers, neither read nor checked here, so the
	/// implementation handles their contents.
	/// </summary>
	private HRESULT SetTotal(IntPtr archiveOpenCallback, IntPtr files, IntPtr bytes) {
		return this.Cb.SetTotal(files, bytes);
	}

	private HRESULT SetCompleted(IntPtr archiveOpenCallback, IntPtr files, IntPtr bytes) {
		return this.Cb.SetCompleted(files, bytes);
	}
}

public class IArchiveOpenSeq_Callback : IUnknown_Callback {
	public IArchiveOpenSeq_Callback(IArchiveOpenSeq callback) : this(callback, 1) { }

	public IArchiveOpenSeq_Callback(IArchiveOpenSeq callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		this._openSeqCallback = OpenSeq;
		// Same single-slot placement as the other one-method wrappers.
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, index * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._openSeqCallback));
	}

	private IArchiveOpenSeq Cb => (IArchiveOpenSeq)Callback;
	private IArchiveOpenSeq_OpenSeq _openSeqCallback;

	/// <summary>
	/// stream is forwarded as the native pointer, with no wrapping or reference counting.
	/// </summary>
	private HRESULT OpenSeq(IntPtr archiveOpenSeq, IntPtr stream) {
		return this.Cb.OpenSeq(stream);
	}
}

public class IArchiveOpenSetSubArchiveName_Callback : IUnknown_Callback {
	public IArchiveOpenSetSubArchiveName_Callback(IArchiveOpenSetSubArchiveName callback) : this(callback, 1) { }

	public IArchiveOpenSetSubArchiveName_Callback(IArchiveOpenSetSubArchiveName callback, uint methodNumbers) : base(callback, methodNumbers) {
		const int startIndex = 3;
		int index = startIndex + VTableLayoutDetector.GetDestructorsOffset();
		
		this._setSubArchiveNameCallback = SetSubArchiveName;
		Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, index * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(this._setSubArchiveNameCallback));
	}

	private IArchiveOpenSetSubArchiveName Cb => (IArchiveOpenSetSubArchiveName)Callback;
	private IArchiveOpenSetSubArchiveName_SetSubArchiveName _setSubArchiveNameCallback;

	/// <summary>
	/// name is forwarded as a raw pointer; no string is marshalled here.
	/// </summary>
	private HRESULT SetSubArchiveName(IntPtr archiveOpenSetSubArchiveName, IntPtr name) {
		return this.Cb.SetSubArchiveName(name);
	}
}
}
