namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Cache state of a server data source: the IDs of its entry caches and the version of its entries.
	/// </summary>
	public class CacheValues
	{
		public string ConnectionCacheID { get; set; }

		public string IntelligentCacheID { get; set; }

		public byte[] Version { get; set; }
	}
}
