namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the logs that keep nothing (data sources without an activity log).
	/// </summary>
	public abstract class LogDataSourceBase : DataSourceBase2
	{
		public override bool IsHistoryEnabled
		{
			get { return false; }
		}
	}
}
