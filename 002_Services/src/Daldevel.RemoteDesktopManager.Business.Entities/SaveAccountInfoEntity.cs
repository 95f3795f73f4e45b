using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Changes of the account sent to the server.
	/// </summary>
	[Serializable]
	public class SaveAccountInfoEntity
	{
		public string Email { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string CompanyName { get; set; }

		public string Address { get; set; }

		public string CountryCode { get; set; }

		public string CountryName { get; set; }

		public string Phone { get; set; }
	}
}
