using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A Remote Desktop Manager Online account: contact details and subscription.
	/// </summary>
	[Serializable]
	public class RDMOAccountInfo
	{
		public Guid ID { get; set; }

		public string Email { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string CompanyName { get; set; }

		public string Address { get; set; }

		public string CountryCode { get; set; }

		public string CountryName { get; set; }

		public string Phone { get; set; }

		public RDMOSubscriptionType SubscriptionType { get; set; }

		public DateTime? SubscriptionExpiration { get; set; }
	}
}
