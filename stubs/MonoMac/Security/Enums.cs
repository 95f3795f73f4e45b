// Stand-in for MonoMac Security enumerations: macOS Cocoa is the host and is not rebuilt.
namespace MonoMac.Security
{
	public enum SecKind { InternetPassword, GenericPassword, Certificate, Key, Identity }
	public enum SecStatusCode { Success = 0, DuplicateItem = -25299, ItemNotFound = -25300, Param = -50 }
}
