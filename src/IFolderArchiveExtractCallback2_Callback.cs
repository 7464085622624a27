/*
 * Lets native code report per-item extraction results to a managed IFolderArchiveExtractCallback2
 * through one function-table slot. The slot is placed after the leading and destructor entries.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

public class IFolderArchiveExtractCallback2_Callback : IUnknown_Callback
{
    IFolderArchiveExtractCallback2_ReportExtractResult _reportExtractResultCallback;
    IFolderArchiveExtractCallback2 Cb
    {
        get
        {
            return (IFolderArchiveExtractCallback2)Callback;
        }
    }

    public IFolderArchiveExtractCallback2_Callback(IFolderArchiveExtractCallback2 callback)
        : this(callback, 1)
    {
    }

    public IFolderArchiveExtractCallback2_Callback(IFolderArchiveExtractCallback2 callback, uint methodNumbers)
        : base(callback, methodNumbers)
    {
        int shift = 3 + VTableLayoutDetector.GetDestructorsOffset();
        // The delegate is stored before its pointer is written, so the field keeps it alive for as
        // long as the table entry can be used.
        _reportExtractResultCallback = new IFolderArchiveExtractCallback2_ReportExtractResult(ReportExtractResult);
        Marshal.WriteIntPtr(IntPtr.Add(VtblPtr, (shift) * IntPtr.Size), Marshal.GetFunctionPointerForDelegate(_reportExtractResultCallback));
    }

    /// <summary>
    /// The name arrives as a UTF-32 string, and opRes and encrypted are passed on unchanged.
    /// </summary>
    HRESULT ReportExtractResult(IntPtr folderArchiveExtractCallback2, Int32 opRes, int encrypted, string name)
    {
        return Cb.ReportExtractResult(opRes, encrypted, name);
    }
}
