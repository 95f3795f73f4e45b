using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The readable part of an entry as the server web API carries it (see <see cref="RDMOConnectionMetaData"/>).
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
			if (metaData == null)
			{
				return null;
			}

			return new ConnectionMetaDataEntity
			{
				ConnectionType = metaData.ConnectionType,
				ConnectionSubType = metaData.ConnectionSubType,
				Name = metaData.Name,
				Group = metaData.Group,
				Description = metaData.Description,
				Image = metaData.Image,
				SecurityGroupInherited = metaData.SecurityGroupInherited,
				SharedTemplate = metaData.SharedTemplate
			};
		}

		public RDMOConnectionMetaData ToRdmo()
		{
			return new RDMOConnectionMetaData
			{
				ConnectionType = ConnectionType,
				ConnectionSubType = ConnectionSubType,
				Name = Name,
				Group = Group,
				Description = Description,
				Image = Image,
				SecurityGroupInherited = SecurityGroupInherited,
				SharedTemplate = SharedTemplate
			};
		}
	}
}
