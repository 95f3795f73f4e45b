namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How a data source caches the entries it loads.
	/// </summary>
	public enum SessionCachingType
	{
		/// <summary>Every load reads all the entries.</summary>
		Deterministic = 0,
		/// <summary>Only the entries changed since the last load are read.</summary>
		Intelligent = 1,
		/// <summary>One cache is kept for each user session.</summary>
		UserSessions = 2,
		OneCachePerSession = UserSessions,
		/// <summary>Caching is disabled.</summary>
		DoesNotWork = 3
	}
}
