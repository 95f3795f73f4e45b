using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The user's own settings for a data source: its id and the user's accounts (from the user settings file).
	/// </summary>
	public class DataSourceUserSettings
	{
		public string DataSourceID { get; set; }

		public MyAccountSettings MyAccountSettings { get; set; }
	}
}
