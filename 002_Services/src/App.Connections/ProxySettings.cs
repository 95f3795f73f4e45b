using System;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The proxy the program uses for its web requests (part of the application settings).
	/// </summary>
	[Serializable]
	public class ProxySettings
	{
		public ProxySettings()
		{
			ProxySettingType = ProxySettingType.System;
			Address = string.Empty;
			BypassList = string.Empty;
			Domain = string.Empty;
			UserName = string.Empty;
			SafePassword = string.Empty;
		}

		public ProxySettingType ProxySettingType { get; set; }

		public string Address { get; set; }

		public int Port { get; set; }

		/// <summary>
		/// Addresses reached without the proxy, separated by semicolons.
		/// </summary>
		public string BypassList { get; set; }

		public bool BypassOnLocal { get; set; }

		public bool UseSpecificCredential { get; set; }

		public string Domain { get; set; }

		public string UserName { get; set; }

		/// <summary>
		/// The password as stored (encrypted).
		/// </summary>
		public string SafePassword { get; set; }

		[XmlIgnore]
		public string Password
		{
			get { return ApplicationSettings.UnprotectValue(SafePassword); }
			set { SafePassword = ApplicationSettings.ProtectValue(value); }
		}
	}
}
