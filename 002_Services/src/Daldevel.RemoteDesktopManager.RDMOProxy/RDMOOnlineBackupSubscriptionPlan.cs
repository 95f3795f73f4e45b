using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public enum RDMOOnlineBackupSubscriptionPlan
	{
		NoSubscription
	}
}
