using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// What the client already has when it asks a server for the data source settings: cache id and entries version.
	/// </summary>
	[Serializable]
	public class RDMODataOptions
	{
		public string ConnectionCacheID { get; set; }

		public byte[] Version { get; set; }
	}
}
