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

		protected virtual bool IsPasswordVisible
		{
			get { return true; }
		}

		protected virtual bool IsFileSizeVisible
		{
			get { return true; }
		}

		protected virtual string ServerName
		{
			get { return null; }
		}

		protected virtual string DatabaseName
		{
			get { return null; }
		}

		protected virtual string HostName
		{
			get { return ServerName; }
		}

		protected virtual string HostLabel
		{
			get { return Labels.lblServer; }
		}

		protected virtual string SchemaLabel
		{
			get { return Labels.lblDatabase; }
		}

		protected string LineBreak
		{
			get { return "<br/>"; }
		}

		/// <summary>
		/// The report as HTML.
		/// </summary>
		public string Build(OfflineMode offlineMode)
		{
			StringBuilder builder = new StringBuilder();
			AppendInfo(builder, offlineMode, null, null, null);
			return builder.ToString();
		}

		/// <summary>
		/// The rows of a database on a server: its host and its database (or schema).
		/// </summary>
		protected virtual void AppendInfo(StringBuilder builder, OfflineMode offlineMode, string noConnectionMessage, string openDataSourceSettingsMessage, string onlineHelpMessage)
		{
			if (Parent == null)
			{
				return;
			}

			ReportWriter.AppendHeader(builder, Labels.mnuMyDataSourceInfo, Parent.Name);
			ReportWriter.AppendRow(builder, HostLabel, HostName, null, null, null);
			ReportWriter.AppendRow(builder, SchemaLabel, DatabaseName, null, null, null);
			ReportWriter.AppendFooter(builder);
		}
	}
}
