// Stand-in for MonoMac Security enumerations: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.Security
{
	public enum SecKind { InternetPassword, GenericPassword }

	public enum SecStatusCode { Success = 0, Param = -50, DuplicateItem = -25299, ItemNotFound = -25300 }
}
