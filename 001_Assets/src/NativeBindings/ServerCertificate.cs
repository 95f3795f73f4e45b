using System;
using MonoMac.Foundation;

namespace NativeBindings
{
	/// <summary>
	/// Binding of the native ServerCertificate of the RDP library: the certificate an RDP server presents, handed to the delegate to validate.
	/// </summary>
	[Register ("ServerCertificate", true)]
	public class ServerCertificate : NSObject
	{
		public ServerCertificate (IntPtr handle) : base (handle)
		{
		}
	}
}
