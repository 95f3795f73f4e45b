using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// What the client already has when it asks for the data source settings: the cache id and the version of its entries.
	/// </summary>
	[Serializable]
	public class DataOptionsEntity
	{
		public string ConnectionCacheID { get; set; }

		public byte[] Version { get; set; }
	}
}
