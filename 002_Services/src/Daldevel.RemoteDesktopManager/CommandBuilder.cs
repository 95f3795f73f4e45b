using System.Text;
using App.Connections;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The "data source info" report (HTML) of a data source; data sources write their own in AppendInfo.
	/// </summary>
	public class CommandBuilder
	{
		/// <summary>
		/// The data source the report is about.
		/// </summary>
		public DataSource2 Parent { get; set; }

		protected virtual bool IsUsageVisible
		{
			get { return true; }
		}

		protected virtual void AppendInfo(StringBuilder builder, OfflineMode offlineMode, string noConnectionMessage, string openDataSourceSettingsMessage, string onlineHelpMessage)
		{
		}
	}
}
