using System.Net;
using System.Text;
using App.Connections;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The "data source info" report (HTML) of a data source. This base writes the data source name, type,
	/// server and database; data sources override AppendInfo or the values it shows.
	/// </summary>
	public class CommandBuilder
	{
		protected const string LineBreak = "<br/>";

		/// <summary>
		/// The data source the report is about.
		/// </summary>
		public DataSource2 Parent { get; set; }

		#region What the report shows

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

		protected virtual string DatabaseName
		{
			get { return null; }
		}

		protected virtual string ServerName
		{
			get { return null; }
		}

		#endregion

		/// <summary>
		/// Builds the report.
		/// </summary>
		public string BuildReport(OfflineMode offlineMode)
		{
			StringBuilder builder = new StringBuilder();
			AppendInfo(builder, offlineMode,
				"No connection to the data source.",
				"Open the data source settings to change it.",
				"See the online help for more information.");
			return builder.ToString();
		}

		protected virtual void AppendInfo(StringBuilder builder, OfflineMode offlineMode, string noConnectionMessage, string openDataSourceSettingsMessage, string onlineHelpMessage)
		{
			if (Parent == null)
			{
				builder.Append(WebUtility.HtmlEncode(noConnectionMessage));
				return;
			}

			builder.Append("<table>");
			AppendRow(builder, "Name", Parent.Name);
			AppendRow(builder, "Type", Parent.TypeName);
			AppendRow(builder, "ID", Parent.ID.ToString().ToUpperInvariant());
			if (!string.IsNullOrEmpty(ServerName))
			{
				AppendRow(builder, "Server", ServerName);
			}

			if (!string.IsNullOrEmpty(DatabaseName))
			{
				AppendRow(builder, "Database", DatabaseName);
			}

			if (Parent.SupportOfflineMode)
			{
				AppendRow(builder, "Offline mode", offlineMode.ToString());
			}

			builder.Append("</table>");
		}

		private static void AppendRow(StringBuilder builder, string label, string value)
		{
			builder.Append("<tr><td>").Append(WebUtility.HtmlEncode(label)).Append("</td><td>")
				.Append(WebUtility.HtmlEncode(value ?? string.Empty)).Append("</td></tr>");
		}
	}
}
