using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// Changes of a Remote Desktop Manager Online account.
	/// </summary>
	[Serializable]
	public class RDMOSaveAccountInfo
	{
		public string Email { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string CompanyName { get; set; }

		public string Address { get; set; }

		public string CountryCode { get; set; }

		public string CountryName { get; set; }

		public string Phone { get; set; }

		/// <summary>
		/// The changes as the account record the web API takes.
		/// </summary>
		public RDMOAccountInfo ConvertToRDMOAccountInfoEntity()
		{
			return ResultConverter.CopyProperties(this, new RDMOAccountInfo());
		}
	}
}
