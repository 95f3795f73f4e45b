using System;

namespace Daldevel.RemoteDesktopManager
{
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
