using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The settings of a server data source as the server web API carries them (see <see cref="RDMODataSourceSettings"/>).
	/// </summary>
	[Serializable]
	public class DataSourceSettingsEntity : DataSourceSettingsEntityBase
	{
		public ConnectionInfoEntity[] Connections { get; set; }

		internal RDMODataSourceSettings ToRdmo()
		{
			return ResultConverter.CopyProperties(this, new RDMODataSourceSettings());
		}
	}
}
