/*
 * Lists the archive named by the first argument and extracts its items under the folder named by
 * the second. It tries each engine handler whose extension list contains the file's extension,
 * keeping the first whose Open returns S_OK. It prints each item's path with its size or "folder",
 * and creates folders at once. The extract callback then writes each file item and records its
 * result, and nonzero results are printed. The stream and the open callback are kept reachable to
 * the end because the engine calls them only through native pointers.
 */
using System;
using System.IO;
using System.Linq;
using P7ZipSharp;
using P7ZipSharp.Example;
using P7ZipSharp.NArchive;

// Lists the archive named by the first argument and extracts its items into the folder named by
// the second, with the engine named by P7ZIP_LIBRARY.
string folder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
// Other volumes are looked up beside the archive; null for a missing one makes
// OpenCallback.GetStream answer S_FALSE.
Stream Volume(string name) => File.Exists(Path.Combine(folder, name)) ? File.OpenRead(Path.Combine(folder, name)) : null;
var stream = new InStream(File.OpenRead(args[0]));
var openCallback = new OpenCallback(Path.GetFileName(args[0]), Volume);
string extension = Path.GetExtension(args[0]).TrimStart('.').ToLowerInvariant();
IInArchive archive = null;
for (uint i = 0; i < Engine.NumberOfFormats() && archive == null; i++)
{
    // As the engine's own tools do, only the handlers that list the file's extension are tried.
    if (!(Engine.ReadBstr(Engine.HandlerProperty(i, NHandlerPropID.kExtension).bstrVal) ?? "").Split(' ').Contains(extension))
        continue;
    var handler = Engine.CreateObject(Engine.HandlerClassId(i), typeof(IInArchive).GUID).ToInterface<IInArchive>();
    // A handler that failed to open may have moved the position, so each try starts at 0.
    stream.Seek(0, (uint)STREAM_SEEK.STREAM_SEEK_SET, IntPtr.Zero);
    if (handler.Open(stream.ToIntPtr<IInStream>(), IntPtr.Zero, openCallback.ToIntPtr<IArchiveOpenCallback>()) == HRESULT.S_OK)
        archive = handler;
}
if (archive == null)
{
    Console.WriteLine($"{args[0]} is no archive that the engine can open.");
    return 1;
}

archive.GetNumberOfItems(out uint count);
var paths = new string[count];
for (uint i = 0; i < count; i++)
{
    archive.GetProperty(i, Engine.kpidPath, out var path);
    archive.GetProperty(i, Engine.kpidIsDir, out var isDir);
    archive.GetProperty(i, Engine.kpidSize, out var size);
    string itemPath = Engine.ReadBstr(path.bstrVal);
    paths[i] = Path.Combine(args[1], itemPath);
    Console.WriteLine($"{itemPath}\t{(isDir.boolVal != 0 ? "folder" : size.uhVal.QuadPart.ToString())}");
    if (isDir.boolVal != 0)
    {
        Directory.CreateDirectory(paths[i]);
        // A null path makes the extract callback return no stream, so the folder item's data is
        // skipped.
        paths[i] = null;
    }
}

var extractCallback = new ExtractCallback(i =>
{
    if (paths[i] == null)
        return null;
    Directory.CreateDirectory(Path.GetDirectoryName(paths[i]));
    return File.Create(paths[i]);
});
// A null index list with uint.MaxValue asks for every item, and test mode 0 asks for extraction.
archive.Extract(null, uint.MaxValue, 0, extractCallback.ToIntPtr<IArchiveExtractCallback>());
foreach (var (index, result) in extractCallback.Results)
{
    if (result != 0)
        Console.WriteLine($"{paths[index]}: operation result {result}");
}
GC.KeepAlive(stream);
GC.KeepAlive(openCallback);
return 0;
