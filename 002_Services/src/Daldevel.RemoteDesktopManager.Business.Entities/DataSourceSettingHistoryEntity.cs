using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One saved version of the data source settings.
	/// </summary>
	[Serializable]
	public class DataSourceSettingHistoryEntity
	{
	}
}
