using System;
using MonoMac.Foundation;

namespace NativeBindings
{
	/// <summary>
	/// Binding of the native ServerDrive of the RDP library: a drive of this machine that the RDP session redirects to the server.
	/// </summary>
	[Register ("ServerDrive", true)]
	public class ServerDrive : NSObject
	{
		public ServerDrive (IntPtr handle) : base (handle)
		{
		}
	}
}
