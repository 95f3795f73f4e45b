using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// VPN settings of an entry.
	/// </summary>
	[Serializable]
	public class VPNConnection
	{
		public bool Enabled { get; set; }

		public VPNMode Mode { get; set; }

		public VPNApplication Application { get; set; }

		public VPNCloseMode CloseMode { get; set; }

		public bool AutoClose { get; set; } = true;

		/// <summary>Name of the VPN connection (as the system or the VPN program knows it).</summary>
		public string Name { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string VPNCredentialConnectionID { get; set; } = string.Empty;

		public string PrivateVaultSearchString { get; set; } = string.Empty;

		public string VPNGroupName { get; set; } = string.Empty;

		/// <summary>Id of the entry whose VPN is used when <see cref="Application"/> is ExistingSession.</summary>
		public string ExistingSessionID { get; set; } = string.Empty;

		public string ExistingGatewayID { get; set; } = string.Empty;

		/// <summary>Network adapter whose presence means the VPN is already up (DetectNetworkAdapter mode).</summary>
		public string DetectNetworkAdapterName { get; set; } = string.Empty;

		public PhonebookTypeList PhoneBookType { get; set; }

		public string Phonebook { get; set; } = string.Empty;

		/// <summary>Same as <see cref="Name"/>.</summary>
		[XmlIgnore]
		public string VPNName
		{
			get { return Name; }
			set { Name = value; }
		}

		public VPNConnection Copy()
		{
			return (VPNConnection)MemberwiseClone();
		}
	}
}
