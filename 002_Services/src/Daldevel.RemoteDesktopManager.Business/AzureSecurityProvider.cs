namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Security provider of Azure SQL data sources whose users log in with their Azure Active Directory account:
	/// entries are stored as they are and access is granted by the Azure account.
	/// </summary>
	public class AzureSecurityProvider : SecurityProviderBase
	{
		public static string ProviderName
		{
			get { return "Azure Active Directory"; }
		}

		public override string DisplayName
		{
			get { return ProviderName; }
		}

		public override string HelpText
		{
			get { return "Users log in with their Azure Active Directory account; entries are saved as they are."; }
		}
	}
}
