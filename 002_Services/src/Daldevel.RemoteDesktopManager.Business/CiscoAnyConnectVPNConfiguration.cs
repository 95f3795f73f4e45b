using System;
using System.ComponentModel;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of the Cisco AnyConnect VPN add-on, kept as XML in the entry.
	/// </summary>
	[Serializable]
	public class CiscoAnyConnectVPNConfiguration : XmlConfiguration<CiscoAnyConnectVPNConfiguration>
	{
		public CiscoAnyConnectVPNConfiguration()
		{
			ConnectionTimeout = 30;
			Domain = string.Empty;
			Group = string.Empty;
			Host = string.Empty;
			Password = string.Empty;
			UserName = string.Empty;
		}

		/// <summary>Seconds to wait for the Cisco AnyConnect window to connect.</summary>
		[DefaultValue(30)]
		public int ConnectionTimeout { get; set; }

		[DefaultValue("")]
		public string Domain { get; set; }

		/// <summary>The connection group (profile) to choose in Cisco AnyConnect.</summary>
		[DefaultValue("")]
		public string Group { get; set; }

		/// <summary>The VPN server.</summary>
		[DefaultValue("")]
		public string Host { get; set; }

		[DefaultValue("")]
		public string Password { get; set; }

		[DefaultValue("")]
		public string UserName { get; set; }
	}
}
