using System;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// The user's own accounts of outside password managers, used by the entries set to "my account settings"
	/// (part of the user settings; the password is kept encrypted).
	/// </summary>
	[Serializable]
	public class MyAccountSettings
	{
		public MyAccountSettings()
		{
			AuthAnvilPasswordServerUsername = string.Empty;
			SafeAuthAnvilPasswordServerPassword = string.Empty;
			AuthAnvilPasswordServerPrivateVaultKey = string.Empty;
		}

		public int AuthAnvilPasswordServerOrganizationID { get; set; }

		public string AuthAnvilPasswordServerUsername { get; set; }

		public string SafeAuthAnvilPasswordServerPassword { get; set; }

		[XmlIgnore]
		public string AuthAnvilPasswordServerPassword
		{
			get { return ApplicationSettings.UnprotectValue(SafeAuthAnvilPasswordServerPassword); }
			set { SafeAuthAnvilPasswordServerPassword = ApplicationSettings.ProtectValue(value); }
		}

		public AuthAnvilPasswordServerListMode AuthAnvilPasswordServerListMode { get; set; }

		public string AuthAnvilPasswordServerPrivateVaultKey { get; set; }
	}
}
