using System;
using MonoMac.Foundation;

namespace NativeBindings
{
	/// <summary>
	/// Binding of the native ServerCredential of the RDP library: the user name, domain and password that the RDP session logs on with.
	/// </summary>
	[Register ("ServerCredential", true)]
	public class ServerCredential : NSObject
	{
		public ServerCredential (IntPtr handle) : base (handle)
		{
		}
	}
}
