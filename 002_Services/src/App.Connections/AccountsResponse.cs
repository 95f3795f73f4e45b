using System.Collections.Generic;

namespace App.Connections
{
	/// <summary>
	/// Answer of Password Manager Pro to the accounts request of a resource (PmProClient.BuildAccountsRequest).
	/// </summary>
	public class AccountsResponse : PMProResponse<AccountsResponse.AccountList>
	{
		public class AccountList
		{
			public List<Account> Accounts { get; set; }
		}

		public class Account
		{
			public string AccountID { get; set; }

			public string AccountName { get; set; }
		}
	}
}
