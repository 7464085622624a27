/*
 * Accepts IUnknown_Callback instances through a single add method.
 */
namespace P7ZipSharp;

public interface IInterfaceCallbackOwner
{
  void AddInterfaceCallback(IUnknown_Callback unknownCallback);
}
