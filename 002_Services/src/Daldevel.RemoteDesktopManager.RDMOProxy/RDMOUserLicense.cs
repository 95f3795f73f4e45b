using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A licence kept in the online serial vault of an account.
	/// </summary>
	[Serializable]
	public class RDMOUserLicense
	{
		public string ID { get; set; }

		public UserLicenseType LicenseType { get; set; }

		public string LicenseName { get; set; }

		public string LicenseSerial { get; set; }

		public DateTime? LicenseExpiration { get; set; }
	}
}
