namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Group of a web login template.
	/// </summary>
	public enum DataEntryTemplateGroup
	{
		BankingCreditCard,
		Entertainment,
		MailNews,
		Network,
		Shopping,
		SocialNetwork
	}
}
