/*
 * Array upgrade rule that passes straight through to the base UpgradeRule array handling.
 */
using Daldevel.RemoteDesktopManager.Business;


namespace App.Connections
{
	public class ConnectionArrayUpgradeRule : UpgradeRule
	{
        public override bool Upgrade(Connection[] cc)
        {
            return base.Upgrade(cc);
        }
	}
}
