/*
 * Builds managed objects that implement the engine's COM-style interfaces, turns them into native
 * interface pointers with ToIntPtr, and calls their vtable entries through unmanaged function
 * pointers, as native code would. Each side's methods append a text record to Calls and return
 * known values. Each test then compares those records and the out-values with the arguments it
 * passed. Slot needs the vtable layout to be fixed first, which the test class constructor does
 * before any test runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using P7ZipSharp.Example;
using Xunit;

namespace P7ZipSharp.Tests;

/// <summary>
/// Shared by the three sides, so each of them records a call and returns S_OK in one expression.
/// </summary>
public static class CallRecord
{
    /// <summary>
    /// Records a call that a side's object received, and answers S_OK.
    /// </summary>
    public static HRESULT Record(this List<string> calls, string call)
    {
        calls.Add(call);
        return HRESULT.S_OK;
    }
}

/// <summary>
/// The handler side of the library, as a managed object answering eight interfaces and two more
/// through ToIntPtr. Each method records its arguments and gives back known answers.
/// </summary>
public class ArchiveSide : CUnknown<IInArchive, IOutArchive, ISetProperties, IArchiveGetRawProps, IArchiveGetRootProps, IArchiveAllowTail, IArchiveKeepModeForNextOpen, IArchiveOpenSeq>,
    IInArchive, IOutArchive, ISetProperties, IArchiveGetRawProps, IArchiveGetRootProps, IArchiveAllowTail, IArchiveKeepModeForNextOpen, IArchiveOpenSeq, IInArchiveGetStream, IArchiveOpenSetSubArchiveName
{
    /// <summary>
    /// Records are added in call order, so a test's expected list must follow the order in which it
    /// calls the slots.
    /// </summary>
    public readonly List<string> Calls = new List<string>();

    private HRESULT Call(string call) => Calls.Record(call);

    /// <summary>
    /// Builds a VT_UI8 variant, so each numeric answer travels as one 64-bit value.
    /// </summary>
    private static U2M_PROPVARIANT Variant(ulong value) => new U2M_PROPVARIANT { vt = VARTYPE.VT_UI8, uhVal = new ULARGE_INTEGER { QuadPart = value } };

    public HRESULT Open(IntPtr stream, IntPtr maxCheckStartPosition, IntPtr openCallback) => Call($"Open {stream} {maxCheckStartPosition} {openCallback}");
    public HRESULT Close() => Call("Close");
    public HRESULT GetNumberOfItems(out uint numItems) { numItems = 7; return Call("GetNumberOfItems"); }
    /// <summary>
    /// The value depends on both arguments, so the caller can tell that they arrived in the right
    /// places: index 4 and propID 7 give 407.
    /// </summary>
    public HRESULT GetProperty(uint index, uint propID, out U2M_PROPVARIANT value) { value = Variant(index * 100 + propID); return Call("GetProperty"); }
    public HRESULT Extract(uint[] indices, uint numItems, int testMode, IntPtr extractCallback) => Call($"Extract {string.Join(",", indices)} {numItems} {testMode} {extractCallback}");
    /// <summary>
    /// The answer is propID + 1: 44 gives 45.
    /// </summary>
    public HRESULT GetArchiveProperty(uint propID, out U2M_PROPVARIANT value) { value = Variant(propID + 1); return Call("GetArchiveProperty"); }
    public HRESULT GetNumberOfProperties(out uint numProps) { numProps = 3; return Call("GetNumberOfProperties"); }
    /// <summary>
    /// The answer is index + 10 with type VT_BSTR: index 1 gives 11. The name pointer is left at
    /// zero.
    /// </summary>
    public HRESULT GetPropertyInfo(uint index, out IntPtr name, out uint propID, out VARTYPE varType) { name = 0; propID = index + 10; varType = VARTYPE.VT_BSTR; return Call("GetPropertyInfo"); }
    public HRESULT GetNumberOfArchiveProperties(out uint numProps) { numProps = 2; return Call("GetNumberOfArchiveProperties"); }
    /// <summary>
    /// The answer is index + 20 with type VT_UI4: index 1 gives 21.
    /// </summary>
    public HRESULT GetArchivePropertyInfo(uint index, out IntPtr name, out uint propID, out VARTYPE varType) { name = 0; propID = index + 20; varType = VARTYPE.VT_UI4; return Call("GetArchivePropertyInfo"); }
    public HRESULT UpdateItems(IntPtr outStream, uint numItems, IntPtr updateCallback) => Call($"UpdateItems {outStream} {numItems} {updateCallback}");
    public HRESULT GetFileTimeType(out uint type) { type = (uint)NFileTimeType.kUnix; return Call("GetFileTimeType"); }
    public HRESULT SetProperties(string[] names, M2U_PROPVARIANT[] values, uint numProps) => Call($"SetProperties {string.Join(",", names)} {string.Join(",", values.Select(v => v.ulVal))} {numProps}");
    /// <summary>
    /// The parent is index - 1: index 3 gives parent 2, with type kAltStream.
    /// </summary>
    public HRESULT GetParent(uint index, out uint parent, out uint parentType) { parent = index - 1; parentType = (uint)NParentType.kAltStream; return Call("GetParent"); }
    /// <summary>
    /// The size is index + propID: index 3 and propID 5 give 8. The data pointer is the fixed value
    /// 0x1000.
    /// </summary>
    public HRESULT GetRawProp(uint index, uint propID, out IntPtr data, out uint dataSize, out uint propType) { data = 0x1000; dataSize = index + propID; propType = MyArchive.PROP_DATA_TYPE_wchar_t_PTR_Z_LE; return Call("GetRawProp"); }
    public HRESULT GetNumRawProps(out uint numProps) { numProps = 4; return Call("GetNumRawProps"); }
    /// <summary>
    /// The answer is index + 30: index 2 gives 32.
    /// </summary>
    public HRESULT GetRawPropInfo(uint index, out IntPtr name, out uint propID) { name = 0; propID = index + 30; return Call("GetRawPropInfo"); }
    /// <summary>
    /// The answer is propID + 2: 6 gives 8.
    /// </summary>
    public HRESULT GetRootProp(uint propID, out U2M_PROPVARIANT value) { value = Variant(propID + 2); return Call("GetRootProp"); }
    /// <summary>
    /// The size echoes propID, so 9 gives 9, and the data pointer is the fixed value 0x2000.
    /// </summary>
    public HRESULT GetRootRawProp(uint propID, out IntPtr data, out uint dataSize, out uint propType) { data = 0x2000; dataSize = propID; propType = 0; return Call("GetRootRawProp"); }
    public HRESULT AllowTail(int allowTail) => Call($"AllowTail {allowTail}");
    public HRESULT KeepModeForNextOpen() => Call("KeepModeForNextOpen");
    public HRESULT OpenSeq(IntPtr stream) => Call($"OpenSeq {stream}");
    /// <summary>
    /// The stream handed back is index + 0x3000: index 3 gives 0x3003.
    /// </summary>
    public HRESULT GetStream(uint index, out IntPtr stream) { stream = (IntPtr)(index + 0x3000); return Call("GetStream"); }
    /// <summary>
    /// The name comes in as a raw pointer and is read with Engine.ReadWide. The test passes
    /// four-byte characters ending in a zero.
    /// </summary>
    public HRESULT SetSubArchiveName(IntPtr name) => Call($"SetSubArchiveName {Engine.ReadWide(name)}");
}

/// <summary>
/// The coder side of the library, as a managed object: each method records its arguments.
/// </summary>
public class CoderSide : CUnknown<ICompressCoder, ICompressCoder2, ICompressFilter, ICompressSetCoderMt, ICompressSetCoderProperties, ICompressSetDecoderProperties2, ICompressWriteCoderProperties>,
    ICompressCoder, ICompressCoder2, ICompressFilter, ICompressSetCoderMt, ICompressSetCoderProperties, ICompressSetDecoderProperties2, ICompressWriteCoderProperties, ICryptoProperties, ICryptoSetPassword
{
    public readonly List<string> Calls = new List<string>();

    private HRESULT Call(string call) => Calls.Record(call);

    public HRESULT Code(IntPtr inStream, IntPtr outStream, IntPtr inSize, IntPtr outSize, IntPtr progress) => Call($"Code {inStream} {outStream} {inSize} {outSize} {progress}");
    public HRESULT Code(IntPtr[] inStreams, IntPtr[] inSizes, uint numInStreams, IntPtr[] outStreams, IntPtr[] outSizes, uint numOutStreams, IntPtr progress) =>
        Call($"Code2 {string.Join(",", inStreams)} {string.Join(",", inSizes)} {numInStreams} {string.Join(",", outStreams)} {string.Join(",", outSizes)} {numOutStreams} {progress}");
    public HRESULT Init() => Call("Init");
    /// <summary>
    /// Changes the buffer in place and returns one less than the size, so the caller can check both
    /// directions: a first byte of 40 becomes 41, and size 4 returns 3.
    /// </summary>
    public uint Filter(IntPtr data, uint size)
    {
        Marshal.WriteByte(data, (byte)(Marshal.ReadByte(data) + 1));
        Call($"Filter {size}");
        return size - 1;
    }
    public HRESULT SetNumberOfThreads(uint numThreads) => Call($"SetNumberOfThreads {numThreads}");
    public HRESULT SetCoderProperties(uint[] propIDs, U2M_PROPVARIANT[] props, uint numProps) => Call($"SetCoderProperties {string.Join(",", propIDs.Zip(props, (id, prop) => $"{id}={prop.ulVal}"))} {numProps}");
    /// <summary>
    /// Reads the block's last byte at offset size - 1: the block {5, 6, 7} with size 3 records 7.
    /// </summary>
    public HRESULT SetDecoderProperties2(IntPtr data, uint size) => Call($"SetDecoderProperties2 {Marshal.ReadByte(data, (int)size - 1)} {size}");
    public HRESULT WriteCoderProperties(IntPtr outStream) => Call($"WriteCoderProperties {outStream}");
    /// <summary>
    /// The key is recorded as hex, so bytes 5, 6, 7 record "050607". The array's length comes from
    /// the marshalled size argument.
    /// </summary>
    public HRESULT SetKey(byte[] data, uint size) => Call($"SetKey {Convert.ToHexString(data)} {size}");
    public HRESULT SetInitVector(byte[] data, uint size) => Call($"SetInitVector {Convert.ToHexString(data)} {size}");
    /// <summary>
    /// The password bytes are decoded as UTF-16, the encoding the test uses to pass them.
    /// </summary>
    public HRESULT CryptoSetPassword(byte[] data, uint size) => Call($"CryptoSetPassword {Encoding.Unicode.GetString(data)} {size}");
}

/// <summary>
/// The user-interface side of the library, as a managed object: each method records its arguments.
/// </summary>
public class InterfaceSide : CUnknown<IFolderArchiveExtractCallback, IFolderArchiveExtractCallback2, IFolderExtractToStreamCallback, IArchiveExtractCallbackMessage, IProgress, IProgress, IProgress>,
    IFolderArchiveExtractCallback, IFolderArchiveExtractCallback2, IFolderExtractToStreamCallback, IArchiveExtractCallbackMessage
{
    /// <summary>
    /// Records are added in call order, so the expected list follows the order of the slot calls,
    /// not the slot numbers.
    /// </summary>
    public readonly List<string> Calls = new List<string>();

    private HRESULT Call(string call) => Calls.Record(call);

    public HRESULT SetTotal(ulong total) => Call($"SetTotal {total}");
    /// <summary>
    /// The completed value comes by pointer, so the 64-bit number it points to is recorded.
    /// </summary>
    public HRESULT SetCompleted(IntPtr completeValue) => Call($"SetCompleted {Marshal.ReadInt64(completeValue)}");
    /// <summary>
    /// Each time and size comes by pointer and is read as a 64-bit number before it is recorded.
    /// </summary>
    public HRESULT AskOverwrite(string existName, IntPtr existTime, IntPtr existSize, string newName, IntPtr newTime, IntPtr newSize, out int answer)
    {
        // A known answer, which the caller checks through its out pointer.
        answer = (int)NOverwriteAnswer.kAutoRename;
        return Call($"AskOverwrite {existName} {Marshal.ReadInt64(existTime)} {Marshal.ReadInt64(existSize)} {newName} {Marshal.ReadInt64(newTime)} {Marshal.ReadInt64(newSize)}");
    }
    public HRESULT PrepareOperation(string name, int isFolder, int askExtractMode, IntPtr position) => Call($"PrepareOperation {name} {isFolder} {askExtractMode} {Marshal.ReadInt64(position)}");
    public HRESULT MessageError(string message) => Call($"MessageError {message}");
    public HRESULT SetOperationResult(int opRes, int encrypted) => Call($"SetOperationResult {opRes} {encrypted}");
    public HRESULT ReportExtractResult(int opRes, int encrypted, string name) => Call($"ReportExtractResult {opRes} {encrypted} {name}");
    public HRESULT UseExtractToStream(out int res)
    {
        // A known answer of 1, which the caller checks.
        res = 1;
        return Call("UseExtractToStream");
    }
    public HRESULT GetStream7(string name, int isDir, out IntPtr outStream, int askExtractMode, IntPtr getProp)
    {
        // A known stream value, 0x4000, which the caller checks.
        outStream = 0x4000;
        return Call($"GetStream7 {name} {isDir} {askExtractMode} {getProp}");
    }
    public HRESULT PrepareOperation7(int askExtractMode) => Call($"PrepareOperation7 {askExtractMode}");
    public HRESULT SetOperationResult7(int resultEOperationResult, int encrypted) => Call($"SetOperationResult7 {resultEOperationResult} {encrypted}");
    /// <summary>
    /// The index type is cast to its enum, so the record shows the member name, such as
    /// kInArcIndex, instead of a number.
    /// </summary>
    public HRESULT ReportExtractResult(uint indexType, uint index, int opRes) => Call($"ReportExtractResult {(NEventIndexType)indexType} {index} {opRes}");
}

/// <summary>
/// Unsafe, because every test calls vtable entries through function pointers and passes stack and
/// pinned memory to them.
/// </summary>
public unsafe class NativeCallerTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test.
    /// </summary>
    public NativeCallerTests()
    {
        // A first wrapper over an engine object fixes the vtable layout that callbacks follow.
        Engine.Create<IInArchive>("7z");
    }

    /// <summary>
    /// The address of an interface's own method, after IUnknown's three and the destructor slots.
    /// </summary>
    private static IntPtr Slot(IntPtr native, int method)
    {
        // Reads twice: first the vtable pointer stored at the start of the object, then the entry
        // at the computed index. For example, if GetDestructorsOffset returned 2, method 1 on
        // 8-byte pointers would be read at (3 + 2 + 1) * 8 = 48 bytes.
        return Marshal.ReadIntPtr(Marshal.ReadIntPtr(native), (3 + VTableLayoutDetector.GetDestructorsOffset() + method) * IntPtr.Size);
    }

    /// <summary>
    /// Calls vtable entry 0 directly, with the object, a pointer to the IID and a pointer that
    /// receives the answer.
    /// </summary>
    private static HRESULT QueryInterface(IntPtr native, Guid iid, out IntPtr answer)
    {
        IntPtr result;
        // iid and result are locals, so taking their addresses needs no pinning.
        HRESULT hr = ((delegate* unmanaged<IntPtr, Guid*, IntPtr*, HRESULT>)Marshal.ReadIntPtr(Marshal.ReadIntPtr(native)))(native, &iid, &result);
        answer = result;
        return hr;
    }

    /// <summary>
    /// AddRef is vtable entry 1, one pointer size into the table. Release, below, is entry 2.
    /// </summary>
    private static uint AddRef(IntPtr native) => ((delegate* unmanaged<IntPtr, uint>)Marshal.ReadIntPtr(Marshal.ReadIntPtr(native), IntPtr.Size))(native);

    private static uint Release(IntPtr native) => ((delegate* unmanaged<IntPtr, uint>)Marshal.ReadIntPtr(Marshal.ReadIntPtr(native), 2 * IntPtr.Size))(native);

    [Fact]
    public void CUnknownQueryInterface()
    {
        // Asks a managed object's native pointer for each listed interface, then checks that every
        // answer reaches the same reference count.
        void Check(IUnknown managed, Type[] listed)
        {
            IntPtr native = managed.ToIntPtr<IUnknown>();
            var answers = new List<IntPtr>();
            // IUnknown is asked first, so answers[0] is the IUnknown pointer that is released
            // below.
            foreach (Type type in listed.Prepend(typeof(IUnknown)))
            {
                Assert.Equal(HRESULT.S_OK, QueryInterface(native, type.GUID, out IntPtr answer));
                answers.Add(answer);
            }
            // A full collection and finalization run before the answers are used, so the calls
            // below show that the pointers still work after a collection.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // Each answer still calls into the object: AddRef through it counts on the object.
            uint count = managed.AddRef();
            // Each AddRef through a different answer returns one more than the last, which shows
            // that they all share one count.
            foreach (IntPtr answer in answers)
                Assert.Equal(++count, AddRef(answer));
            // Releasing through the first answer lowers the same count by one.
            Assert.Equal(--count, Release(answers[0]));

            // An interface not listed: no pointer, and the count is untouched.
            Assert.Equal(HRESULT.E_NOINTERFACE, QueryInterface(native, typeof(ICompressCodecsInfo).GUID, out IntPtr none));
            Assert.Equal(IntPtr.Zero, none);
            // A release through the managed object continues from the count left by the native
            // calls.
            Assert.Equal(--count, managed.Release());
        }

        // The list is ArchiveSide's eight CUnknown type arguments. IInArchiveGetStream and
        // IArchiveOpenSetSubArchiveName are not in it.
        Check(new ArchiveSide(), new[] { typeof(IInArchive), typeof(IOutArchive), typeof(ISetProperties), typeof(IArchiveGetRawProps), typeof(IArchiveGetRootProps), typeof(IArchiveAllowTail), typeof(IArchiveKeepModeForNextOpen), typeof(IArchiveOpenSeq) });
        // The list is CoderSide's seven CUnknown type arguments. The two crypto interfaces are not
        // in it.
        Check(new CoderSide(), new[] { typeof(ICompressCoder), typeof(ICompressCoder2), typeof(ICompressFilter), typeof(ICompressSetCoderMt), typeof(ICompressSetCoderProperties), typeof(ICompressSetDecoderProperties2), typeof(ICompressWriteCoderProperties) });
    }

    [Fact]
    public void ArchiveSideCallbacks()
    {
        // Each block below takes one interface pointer and calls its methods by slot, in
        // declaration order, with small distinct numbers that the records and checks can trace.
        var side = new ArchiveSide();
        uint count, propID;
        IntPtr pointer;
        VARTYPE varType;
        M2U_PROPVARIANT value;

        IntPtr inArchive = side.ToIntPtr<IInArchive>();
        // Open takes three pointer-sized arguments. The values 1, 2 and 3 are only numbers,
        // recorded as "Open 1 2 3".
        Assert.Equal(HRESULT.S_OK, ((delegate* unmanaged<IntPtr, IntPtr, IntPtr, IntPtr, HRESULT>)Slot(inArchive, 0))(inArchive, 1, 2, 3));
        ((delegate* unmanaged<IntPtr, HRESULT>)Slot(inArchive, 1))(inArchive);
        ((delegate* unmanaged<IntPtr, uint*, HRESULT>)Slot(inArchive, 2))(inArchive, &count);
        Assert.Equal(7u, count);
        ((delegate* unmanaged<IntPtr, uint, uint, M2U_PROPVARIANT*, HRESULT>)Slot(inArchive, 3))(inArchive, 4, 7, &value);
        Assert.Equal((VARTYPE.VT_UI8, 407ul), (value.vt, value.unionMember));
        uint[] indices = { 2, 5, 9 };
        // fixed pins the array for the call, so the side receives the indices 2, 5 and 9 at a
        // stable address.
        fixed (uint* items = indices)
            ((delegate* unmanaged<IntPtr, uint*, uint, int, IntPtr, HRESULT>)Slot(inArchive, 4))(inArchive, items, 3, 1, 4);
        ((delegate* unmanaged<IntPtr, uint, M2U_PROPVARIANT*, HRESULT>)Slot(inArchive, 5))(inArchive, 44, &value);
        Assert.Equal(45ul, value.unionMember);
        ((delegate* unmanaged<IntPtr, uint*, HRESULT>)Slot(inArchive, 6))(inArchive, &count);
        Assert.Equal(3u, count);
        ((delegate* unmanaged<IntPtr, uint, IntPtr*, uint*, VARTYPE*, HRESULT>)Slot(inArchive, 7))(inArchive, 1, &pointer, &propID, &varType);
        Assert.Equal((11u, VARTYPE.VT_BSTR), (propID, varType));
        ((delegate* unmanaged<IntPtr, uint*, HRESULT>)Slot(inArchive, 8))(inArchive, &count);
        Assert.Equal(2u, count);
        ((delegate* unmanaged<IntPtr, uint, IntPtr*, uint*, VARTYPE*, HRESULT>)Slot(inArchive, 9))(inArchive, 1, &pointer, &propID, &varType);
        Assert.Equal((21u, VARTYPE.VT_UI4), (propID, varType));

        // Slot 0 of IOutArchive is UpdateItems, with three number-like arguments, and slot 1 is
        // GetFileTimeType.
        IntPtr outArchive = side.ToIntPtr<IOutArchive>();
        ((delegate* unmanaged<IntPtr, IntPtr, uint, IntPtr, HRESULT>)Slot(outArchive, 0))(outArchive, 5, 6, 7);
        ((delegate* unmanaged<IntPtr, uint*, HRESULT>)Slot(outArchive, 1))(outArchive, &count);
        Assert.Equal((uint)NFileTimeType.kUnix, count);

        IntPtr setProperties = side.ToIntPtr<ISetProperties>();
        // The names are passed as BSTRs, the form the side's string[] parameter receives, and are
        // recorded as "x,mt".
        IntPtr* names = stackalloc IntPtr[] { Engine.MakeBstr("x"), Engine.MakeBstr("mt") };
        // Both values are VT_UI4, so ulVal carries 9 and 2.
        U2M_PROPVARIANT* values = stackalloc U2M_PROPVARIANT[] { new U2M_PROPVARIANT { vt = VARTYPE.VT_UI4, ulVal = 9 }, new U2M_PROPVARIANT { vt = VARTYPE.VT_UI4, ulVal = 2 } };
        ((delegate* unmanaged<IntPtr, IntPtr*, U2M_PROPVARIANT*, uint, HRESULT>)Slot(setProperties, 0))(setProperties, names, values, 2);

        IntPtr rawProps = side.ToIntPtr<IArchiveGetRawProps>();
        ((delegate* unmanaged<IntPtr, uint, uint*, uint*, HRESULT>)Slot(rawProps, 0))(rawProps, 3, &count, &propID);
        // GetParent with index 3 answers parent 2 and type kAltStream.
        Assert.Equal((2u, (uint)NParentType.kAltStream), (count, propID));
        ((delegate* unmanaged<IntPtr, uint, uint, IntPtr*, uint*, uint*, HRESULT>)Slot(rawProps, 1))(rawProps, 3, 5, &pointer, &count, &propID);
        // GetRawProp with index 3 and propID 5 answers size 8.
        Assert.Equal(((IntPtr)0x1000, 8u, (uint)MyArchive.PROP_DATA_TYPE_wchar_t_PTR_Z_LE), (pointer, count, propID));
        ((delegate* unmanaged<IntPtr, uint*, HRESULT>)Slot(rawProps, 2))(rawProps, &count);
        Assert.Equal(4u, count);
        ((delegate* unmanaged<IntPtr, uint, IntPtr*, uint*, HRESULT>)Slot(rawProps, 3))(rawProps, 2, &pointer, &propID);
        // GetRawPropInfo with index 2 answers propID 32.
        Assert.Equal(32u, propID);

        IntPtr rootProps = side.ToIntPtr<IArchiveGetRootProps>();
        ((delegate* unmanaged<IntPtr, uint, M2U_PROPVARIANT*, HRESULT>)Slot(rootProps, 0))(rootProps, 6, &value);
        // GetRootProp with propID 6 answers 8.
        Assert.Equal(8ul, value.unionMember);
        ((delegate* unmanaged<IntPtr, uint, IntPtr*, uint*, uint*, HRESULT>)Slot(rootProps, 1))(rootProps, 9, &pointer, &count, &propID);
        // GetRootRawProp with propID 9 answers size 9 and the fixed pointer 0x2000.
        Assert.Equal(((IntPtr)0x2000, 9u), (pointer, count));

        IntPtr allowTail = side.ToIntPtr<IArchiveAllowTail>();
        ((delegate* unmanaged<IntPtr, int, HRESULT>)Slot(allowTail, 0))(allowTail, 1);
        IntPtr keepMode = side.ToIntPtr<IArchiveKeepModeForNextOpen>();
        ((delegate* unmanaged<IntPtr, HRESULT>)Slot(keepMode, 0))(keepMode);
        IntPtr openSeq = side.ToIntPtr<IArchiveOpenSeq>();
        ((delegate* unmanaged<IntPtr, IntPtr, HRESULT>)Slot(openSeq, 0))(openSeq, 8);
        IntPtr getStream = side.ToIntPtr<IInArchiveGetStream>();
        ((delegate* unmanaged<IntPtr, uint, IntPtr*, HRESULT>)Slot(getStream, 0))(getStream, 3, &pointer);
        Assert.Equal((IntPtr)0x3003, pointer);
        IntPtr subArchiveName = side.ToIntPtr<IArchiveOpenSetSubArchiveName>();
        // UTF-32 gives four bytes per character, and the "\0" adds the terminating zero that
        // ReadWide stops at.
        fixed (byte* name = Encoding.UTF32.GetBytes("inner.tar\0"))
            ((delegate* unmanaged<IntPtr, byte*, HRESULT>)Slot(subArchiveName, 0))(subArchiveName, name);

        // The order here is the order of the slot calls above.
        Assert.Equal(new[]
        {
            "Open 1 2 3", "Close", "GetNumberOfItems", "GetProperty", "Extract 2,5,9 3 1 4", "GetArchiveProperty", "GetNumberOfProperties", "GetPropertyInfo",
            "GetNumberOfArchiveProperties", "GetArchivePropertyInfo", "UpdateItems 5 6 7", "GetFileTimeType", "SetProperties x,mt 9,2 2",
            "GetParent", "GetRawProp", "GetNumRawProps", "GetRawPropInfo", "GetRootProp", "GetRootRawProp",
            "AllowTail 1", "KeepModeForNextOpen", "OpenSeq 8", "GetStream", "SetSubArchiveName inner.tar",
        }, side.Calls);
    }

    [Fact]
    public void CoderSideCallbacks()
    {
        var side = new CoderSide();

        IntPtr coder = side.ToIntPtr<ICompressCoder>();
        ((delegate* unmanaged<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, HRESULT>)Slot(coder, 0))(coder, 1, 2, 3, 4, 5);
        IntPtr coder2 = side.ToIntPtr<ICompressCoder2>();
        // The arrays are on the stack, so they need no pinning. Two inputs and one output give
        // numInStreams 2 and numOutStreams 1.
        IntPtr* inStreams = stackalloc IntPtr[] { 11, 12 }, inSizes = stackalloc IntPtr[] { 0, 13 }, outStreams = stackalloc IntPtr[] { 21 }, outSizes = stackalloc IntPtr[] { 22 };
        ((delegate* unmanaged<IntPtr, IntPtr*, IntPtr*, uint, IntPtr*, IntPtr*, uint, IntPtr, HRESULT>)Slot(coder2, 0))(coder2, inStreams, inSizes, 2, outStreams, outSizes, 1, 9);

        IntPtr filter = side.ToIntPtr<ICompressFilter>();
        ((delegate* unmanaged<IntPtr, HRESULT>)Slot(filter, 0))(filter);
        byte* buffer = stackalloc byte[] { 40, 0, 0, 0 };
        // The buffer starts with 40, so the side's increment leaves 41, and the size 4 comes back
        // as 3.
        Assert.Equal(3u, ((delegate* unmanaged<IntPtr, byte*, uint, uint>)Slot(filter, 1))(filter, buffer, 4));
        Assert.Equal(41, buffer[0]);

        IntPtr coderMt = side.ToIntPtr<ICompressSetCoderMt>();
        ((delegate* unmanaged<IntPtr, uint, HRESULT>)Slot(coderMt, 0))(coderMt, 4);
        IntPtr coderProperties = side.ToIntPtr<ICompressSetCoderProperties>();
        // The expected record shows these two IDs as 1 and 15.
        uint* propIDs = stackalloc uint[] { (uint)NCoderPropID.kDictionarySize, (uint)NCoderPropID.kLevel };
        U2M_PROPVARIANT* props = stackalloc U2M_PROPVARIANT[] { new U2M_PROPVARIANT { vt = VARTYPE.VT_UI4, ulVal = 65536 }, new U2M_PROPVARIANT { vt = VARTYPE.VT_UI4, ulVal = 9 } };
        ((delegate* unmanaged<IntPtr, uint*, U2M_PROPVARIANT*, uint, HRESULT>)Slot(coderProperties, 0))(coderProperties, propIDs, props, 2);
        IntPtr decoderProperties = side.ToIntPtr<ICompressSetDecoderProperties2>();
        // The same three bytes are reused for the decoder properties and for both crypto calls.
        byte* block = stackalloc byte[] { 5, 6, 7 };
        ((delegate* unmanaged<IntPtr, byte*, uint, HRESULT>)Slot(decoderProperties, 0))(decoderProperties, block, 3);
        IntPtr writeProperties = side.ToIntPtr<ICompressWriteCoderProperties>();
        ((delegate* unmanaged<IntPtr, IntPtr, HRESULT>)Slot(writeProperties, 0))(writeProperties, 6);

        IntPtr crypto = side.ToIntPtr<ICryptoProperties>();
        ((delegate* unmanaged<IntPtr, byte*, uint, HRESULT>)Slot(crypto, 0))(crypto, block, 3);
        ((delegate* unmanaged<IntPtr, byte*, uint, HRESULT>)Slot(crypto, 1))(crypto, block, 2);
        IntPtr password = side.ToIntPtr<ICryptoSetPassword>();
        // "Secret" is 6 UTF-16 characters, 12 bytes, which matches the size argument.
        fixed (byte* secret = Encoding.Unicode.GetBytes("Secret"))
            ((delegate* unmanaged<IntPtr, byte*, uint, HRESULT>)Slot(password, 0))(password, secret, 12);

        // The order here is the order of the slot calls above. Code2 is the ICompressCoder2
        // overload of Code.
        Assert.Equal(new[]
        {
            "Code 1 2 3 4 5", "Code2 11,12 0,13 2 21 22 1 9", "Init", "Filter 4", "SetNumberOfThreads 4", "SetCoderProperties 1=65536,15=9 2",
            "SetDecoderProperties2 7 3", "WriteCoderProperties 6", "SetKey 050607 3", "SetInitVector 0506 2", "CryptoSetPassword Secret 12",
        }, side.Calls);
    }

    [Fact]
    public void InterfaceSideCallbacks()
    {
        var side = new InterfaceSide();
        // Names come as a native caller passes them: the engine's wchar_t strings, here those of two BSTRs.
        IntPtr name = Engine.MakeBstr("a.txt"), other = Engine.MakeBstr("b.txt");
        // Each method that takes a time, size or position pointer gets a pointer into this array:
        // 10, 20, 30 and 40, read back by the side.
        long* numbers = stackalloc long[] { 10, 20, 30, 40 };
        int answer;
        IntPtr stream;

        // IFolderArchiveExtractCallback: the two IProgress methods come first.
        IntPtr folder = side.ToIntPtr<IFolderArchiveExtractCallback>();
        ((delegate* unmanaged<IntPtr, IntPtr, long*, long*, IntPtr, long*, long*, int*, HRESULT>)Slot(folder, 2))(folder, name, numbers, numbers + 1, other, numbers + 2, numbers + 3, &answer);
        // The side's kAutoRename answer arrives through the int pointer.
        Assert.Equal((int)NOverwriteAnswer.kAutoRename, answer);
        ((delegate* unmanaged<IntPtr, IntPtr, int, int, long*, HRESULT>)Slot(folder, 3))(folder, name, 0, 1, numbers);
        ((delegate* unmanaged<IntPtr, IntPtr, HRESULT>)Slot(folder, 4))(folder, other);
        ((delegate* unmanaged<IntPtr, int, int, HRESULT>)Slot(folder, 5))(folder, 3, 1);
        ((delegate* unmanaged<IntPtr, ulong, HRESULT>)Slot(folder, 0))(folder, 100);
        ((delegate* unmanaged<IntPtr, long*, HRESULT>)Slot(folder, 1))(folder, numbers + 3);

        IntPtr folder2 = side.ToIntPtr<IFolderArchiveExtractCallback2>();
        ((delegate* unmanaged<IntPtr, int, int, IntPtr, HRESULT>)Slot(folder2, 0))(folder2, 2, 0, name);

        IntPtr toStream = side.ToIntPtr<IFolderExtractToStreamCallback>();
        ((delegate* unmanaged<IntPtr, int*, HRESULT>)Slot(toStream, 0))(toStream, &answer);
        Assert.Equal(1, answer);
        ((delegate* unmanaged<IntPtr, IntPtr, int, IntPtr*, int, IntPtr, HRESULT>)Slot(toStream, 1))(toStream, other, 0, &stream, 1, 5);
        Assert.Equal((IntPtr)0x4000, stream);
        ((delegate* unmanaged<IntPtr, int, HRESULT>)Slot(toStream, 2))(toStream, 1);
        ((delegate* unmanaged<IntPtr, int, int, HRESULT>)Slot(toStream, 3))(toStream, 0, 1);

        IntPtr message = side.ToIntPtr<IArchiveExtractCallbackMessage>();
        ((delegate* unmanaged<IntPtr, uint, uint, int, HRESULT>)Slot(message, 2))(message, (uint)NEventIndexType.kInArcIndex, 5, 3);
        // The pointer from MakeBstr lies 4 bytes past the start of its block, after the BSTR
        // length prefix, so the block is freed from 4 bytes earlier.
        Marshal.FreeHGlobal(name - 4);
        Marshal.FreeHGlobal(other - 4);

        // SetTotal and SetCompleted come after SetOperationResult because slots 0 and 1 were
        // called last.
        Assert.Equal(new[]
        {
            "AskOverwrite a.txt 10 20 b.txt 30 40", "PrepareOperation a.txt 0 1 10", "MessageError b.txt", "SetOperationResult 3 1", "SetTotal 100", "SetCompleted 40",
            "ReportExtractResult 2 0 a.txt", "UseExtractToStream", "GetStream7 b.txt 0 1 5", "PrepareOperation7 1", "SetOperationResult7 0 1",
            "ReportExtractResult kInArcIndex 5 3",
        }, side.Calls);
    }
}
