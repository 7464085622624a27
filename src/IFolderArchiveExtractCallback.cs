/*
 * Extraction callback that extends progress reporting with overwrite prompts, per-item
 * preparation, error messages and per-item results.
 */
using System;
using System.Runtime.InteropServices;

namespace P7ZipSharp;

[Guid("23170F69-40C1-278A-0000-000100070000")]
public interface IFolderArchiveExtractCallback : IProgress
{
    /// <summary>
    /// Times and sizes arrive as raw pointers, so they are read from native memory, not passed as
    /// values.
    /// </summary>
    HRESULT AskOverwrite(
        string existName,
        IntPtr existTime,
        IntPtr existSize,
        string newName,
        IntPtr newTime,
        IntPtr newSize,
        out Int32 answer);

    HRESULT PrepareOperation(
        string name,
        Int32 isFolder,
        Int32 askExtractMode,
        IntPtr position);

    HRESULT MessageError(string message);
    HRESULT SetOperationResult(Int32 opRes, Int32 encrypted);
}
