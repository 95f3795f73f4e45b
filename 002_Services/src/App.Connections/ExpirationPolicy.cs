using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Same rule as <see cref="ExpirationHelper"/>, under the name used by the WCF services.
	/// </summary>
	public static class ExpirationPolicy
	{
		public static bool ShouldFlagExpired(Connection connection)
		{
			return ExpirationHelper.CanMarkExpired(connection);
		}
	}
}
