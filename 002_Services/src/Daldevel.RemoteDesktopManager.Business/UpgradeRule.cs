using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class UpgradeRule
	{
		public virtual bool Upgrade(Connection c)
		{
			return default(bool);
		}
	}
}
