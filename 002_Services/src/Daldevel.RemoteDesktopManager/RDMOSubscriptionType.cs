using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDMOSubscriptionType
	{
		Basic,
		Beta,
		Enterprise,
		EnterpriseAttendee,
		Free,
		Full,
		None,
		Platinum,
		ProAttendee
	}
}
