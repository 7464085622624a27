/*
 * Lets native code drive a managed IFolderArchiveExtractCallback during extraction. It extends the
 * IProgress_Callback bridge, whose constructor runs first, with slots for AskOverwrite,
 * PrepareOperation, MessageError and SetOperationResult. Every entry removes the native object
 * pointer, forwards the remaining arguments to the wrapped object, and returns its HRESULT.
 * Strings arrive already marshalled by the delegate types, while times, sizes and positions remain
 * raw pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class IFolderArchiveExtractCallback_Callback : IProgress_Callback
{
    /// <summary>
    /// All four delegates live in fields so their function pointers remain valid while native code
    /// holds the table.
    /// </summary>
    IFolderArchiveExtractCallback_AskOverwrite _askOverwriteCallback;
    IFolderArchiveExtractCallback_PrepareOperation _prepareOperationCallback;
    IFolderArchiveExtractCallback_MessageError _messageErrorCallback;
    IFolderArchiveExtractCallback_SetOperationResult _setOperationResultCallback;

    IFolderArchiveExtractCallback Cb
    {
        get
        {
            return (IFolderArchiveExtractCallback)Callback;
        }
    }

    /// <summary>
    /// The default of 6 counts the two progress slots plus the four extraction slots added below.
    /// </summary>
    public IFolderArchiveExtractCallback_Callback(IFolderArchiveExtractCallback callback)
        : this(callback, 6)
    {
    }

    public IFolderArchiveExtractCallback_Callback(IFolderArchiveExtractCallback callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        // The four methods fill consecutive slots after the two IProgress slots that the base fills,
        // so their order must match the native interface.
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        _askOverwriteCallback = new IFolderArchiveExtractCallback_AskOverwrite(AskOverwrite);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 2) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_askOverwriteCallback));
        _prepareOperationCallback = new IFolderArchiveExtractCallback_PrepareOperation(PrepareOperation);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 3) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_prepareOperationCallback));
        _messageErrorCallback = new IFolderArchiveExtractCallback_MessageError(MessageError);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 4) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_messageErrorCallback));
        _setOperationResultCallback = new IFolderArchiveExtractCallback_SetOperationResult(SetOperationResult);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift + 5) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_setOperationResultCallback));
    }

    /// <summary>
    /// Names come in as the engine's UTF-32 strings, while times and sizes stay raw pointers for
    /// the managed object to read.
    /// </summary>
    HRESULT AskOverwrite(IntPtr folderArchiveExtractCallback, string existName, IntPtr existTime, IntPtr existSize, string newName, IntPtr newTime, IntPtr newSize, out Int32 answer)
    {
        // answer is set only by the managed object, and its value goes back to native code
        // unchanged.
        return Cb.AskOverwrite(existName, existTime, existSize, newName, newTime, newSize, out answer);
    }

    HRESULT PrepareOperation(IntPtr folderArchiveExtractCallback, string name, Int32 isFolder, Int32 askExtractMode, IntPtr position)
    {
        // isFolder and askExtractMode are Int32 values forwarded without interpretation. position
        // is left as a raw pointer.
        return Cb.PrepareOperation(name, isFolder, askExtractMode, position);
    }

    HRESULT MessageError(IntPtr folderArchiveExtractCallback, string message)
    {
        // The message text is passed through unchanged. This bridge neither logs nor reacts to the
        // error.
        return Cb.MessageError(message);
    }

    HRESULT SetOperationResult(IntPtr folderArchiveExtractCallback, Int32 opRes, int encrypted)
    {
        // opRes and encrypted are forwarded as-is, matching what ReportExtractResult receives in
        // the second-version bridge.
        return Cb.SetOperationResult(opRes, encrypted);
    }
}
