namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Finds the cached copies of an entry that was refreshed.
	/// </summary>
	public class ConnectionIdMatcher
	{
		/// <summary>
		/// The refreshed entry.
		/// </summary>
		public Connection target;

		/// <summary>
		/// The refreshed entry is also written to the offline cache.
		/// </summary>
		public bool matchResult;

		public bool MatchesTarget(Connection connection)
		{
			return connection != null && target != null && connection.ID == target.ID;
		}
	}
}
