using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// One saved version of the data source settings.
	/// </summary>
	[Serializable]
	public class DataSourceSettingHistoryEntity
	{
		public int ID { get; set; }

		public DateTime ModifiedDate { get; set; }

		public string ModifiedUserName { get; set; }

		public string ModifiedLoggedUserName { get; set; }
	}
}
