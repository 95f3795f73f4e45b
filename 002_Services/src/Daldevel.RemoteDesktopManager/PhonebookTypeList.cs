using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum PhonebookTypeList
	{
		None,
		RASPhoneBook
	}
}
