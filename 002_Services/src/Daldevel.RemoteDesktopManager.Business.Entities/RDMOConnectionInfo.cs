using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// An entry as it is stored on a server (RDMS, RDMO): its serialized data, its readable meta data and its counters.
	/// </summary>
	[Serializable]
	public class RDMOConnectionInfo
	{
		public Guid ID { get; set; }

		/// <summary>
		/// The entry serialized (and encrypted) by the security provider.
		/// </summary>
		public string Data { get; set; }

		public RDMOConnectionMetaData MetaData { get; set; }

		public Guid SecurityGroup { get; set; }

		public int AttachmentCount { get; set; }

		public int AttachmentPrivateCount { get; set; }

		public int TodoOpenCount { get; set; }

		public IntelligentCacheAction IntelligentCacheAction { get; set; }

		public ConnectionInfoEntity ToConnectionInfoEntity()
		{
			ConnectionInfoEntity entity = ResultConverter.CopyProperties(this, new ConnectionInfoEntity());
			entity.MetaData = ConnectionMetaDataEntity.FromRdmo(MetaData);
			return entity;
		}
	}
}
