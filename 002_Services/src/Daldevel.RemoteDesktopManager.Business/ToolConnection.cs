using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Session tools settings of an entry, with the credentials prepared for them.
	/// </summary>
	[Serializable]
	public class ToolConnection
	{
		public ToolCredentialSource CredentialSource { get; set; }

		public string CredentialConnectionID { get; set; } = string.Empty;

		public string IntelAMTCredentialConnectionID { get; set; } = string.Empty;

		public string IntelAMTKVMCredentialConnectionID { get; set; } = string.Empty;

		public bool IntelAMTIsSupported { get; set; }

		/// <summary>User name prepared for the tools when the entry opens.</summary>
		[XmlIgnore]
		public string PreparedUserName { get; set; } = string.Empty;

		[XmlIgnore]
		public string PreparedPassword { get; set; } = string.Empty;

		[XmlIgnore]
		public string PreparedDomain { get; set; } = string.Empty;
	}
}
