namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Rules for flagging expired entries.
	/// </summary>
	public static class ExpirationHelper
	{
		/// <summary>
		/// An expired entry gets the "expired" status unless it is a folder or already carries another status.
		/// </summary>
		public static bool CanMarkExpired(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (connection.ConnectionType == ConnectionType.Group)
			{
				return false;
			}

			return string.IsNullOrEmpty(connection.Status);
		}
	}
}
