using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The account a user is signed in with on a server: contact details and the account's subscription.
	/// </summary>
	[Serializable]
	public class AccountInfoEntity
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

		public SubscriptionProductType SubscriptionType { get; set; }

		public DateTime? SubscriptionExpiration { get; set; }
	}
}
