using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The settings of a server data source (RDMS, RDMO) as sent to and read from the server; with
	/// <see cref="IncludeConnections"/> the entries changed since the client's version come along.
	/// </summary>
	[Serializable]
	public class RDMODataSourceSettings : DataSourceSettingsEntityBase
	{
		public bool IncludeConnections { get; set; }

		public RDMOConnectionInfo[] Connections { get; set; }

		public DataSourceSettingsEntity ToDataSourceSettingsEntity()
		{
			DataSourceSettingsEntity entity = ResultConverter.CopyProperties(this, new DataSourceSettingsEntity());
			entity.Connections = Connections == null ? null : Array.ConvertAll(Connections, connection => connection == null ? null : connection.ToConnectionInfoEntity());
			return entity;
		}
	}
}
