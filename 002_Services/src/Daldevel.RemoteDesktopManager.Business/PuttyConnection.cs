using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Terminal (SSH, Telnet, RLogin) settings of an entry.
	/// </summary>
	[Serializable]
	public class PuttyConnection
	{
		/// <summary>Port of the SSH, Telnet or RLogin session; 0 for the default port.</summary>
		public int Port { get; set; }

		public string ProxyCredentialConnectionID { get; set; } = string.Empty;

		public string ProxyUserName { get; set; } = string.Empty;

		public string ProxyPassword { get; set; } = string.Empty;
	}
}
