namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Security provider of data sources whose users log in with their Active Directory account:
	/// entries are stored as they are and access is granted by the domain account.
	/// </summary>
	public class ActiveDirectorySecurityProvider : SecurityProviderBase
	{
		public override string DisplayName
		{
			get { return "Active Directory"; }
		}

		public override string HelpText
		{
			get { return "Users log in with their Active Directory account; entries are saved as they are."; }
		}
	}
}
