using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The readable part of an entry (type, name, group, image) as the server web API carries it
	/// (see <see cref="RDMOConnectionMetaData"/>).
	/// </summary>
	[Serializable]
	public class ConnectionMetaDataEntity
	{
		public ConnectionType ConnectionType { get; set; }

		public string ConnectionSubType { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public string Description { get; set; }

		public string Image { get; set; }

		public bool SecurityGroupInherited { get; set; }

		public bool SharedTemplate { get; set; }

		public static ConnectionMetaDataEntity FromRdmo(RDMOConnectionMetaData metaData)
		{
			return metaData == null ? null : ResultConverter.CopyProperties(metaData, new ConnectionMetaDataEntity());
		}

		public RDMOConnectionMetaData ToRdmo()
		{
			return ResultConverter.CopyProperties(this, new RDMOConnectionMetaData());
		}
	}
}
