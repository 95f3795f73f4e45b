using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// An entry as the server web API carries it (see <see cref="RDMOConnectionInfo"/>).
	/// </summary>
	[Serializable]
	public class ConnectionInfoEntity
	{
		public Guid ID { get; set; }

		public string Data { get; set; }

		public ConnectionMetaDataEntity MetaData { get; set; }

		public Guid SecurityGroup { get; set; }

		public int AttachmentCount { get; set; }

		public int AttachmentPrivateCount { get; set; }

		public int TodoOpenCount { get; set; }

		public IntelligentCacheAction IntelligentCacheAction { get; set; }

		public RDMOConnectionInfo ToRDMOConnectionInfo()
		{
			RDMOConnectionInfo connectionInfo = ResultConverter.CopyProperties(this, new RDMOConnectionInfo());
			connectionInfo.MetaData = MetaData == null ? null : MetaData.ToRdmo();
			return connectionInfo;
		}
	}
}
