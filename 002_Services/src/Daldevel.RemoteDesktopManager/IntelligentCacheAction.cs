namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What the intelligent (incremental) cache tells the client to do with an entry it returns.
	/// </summary>
	public enum IntelligentCacheAction
	{
		/// <summary>Not given: the entry is loaded as is.</summary>
		NotSpecified = 0,
		None = NotSpecified,
		/// <summary>The entry is new or changed: replace the cached copy.</summary>
		Update = 1,
		/// <summary>The entry no longer exists: remove the cached copy.</summary>
		Remove = 2,
		Delete = Remove,
		Deleted = Remove,
		/// <summary>The cached copy is still current.</summary>
		Frozen = 3
	}
}
