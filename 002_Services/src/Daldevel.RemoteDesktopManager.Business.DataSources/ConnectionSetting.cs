namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// A setting of an entry kept in the settings table of a SQL data source (its Type column).
	/// </summary>
	public class ConnectionSetting
	{
		public enum EntryType
		{
			WakeonLanMacAddress = 1
		}
	}
}
