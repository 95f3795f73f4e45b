using System.Net;
using System.Text;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Backups written as readable HTML pages listing the entries (they can't be imported back).
	/// </summary>
	public class HtmlExportBackupDescriptor : FileExportBackupDescriptor
	{
		public override BackupConnectionType BackupConnectionType
		{
			get { return BackupConnectionType.HtmlExport; }
		}

		protected override string FileExtension
		{
			get { return ".html"; }
		}

		public override Connection[] ImportBackup(string path, string password)
		{
			return null;
		}

		protected override string Format(DataSource2 dataSource, string connections)
		{
			Connection[] entries = Serializer.Deserialize<Connection[]>(connections, false) ?? new Connection[0];
			StringBuilder html = new StringBuilder();
			html.Append("<html><head><meta charset=\"utf-8\"/><title>").Append(WebUtility.HtmlEncode(dataSource.ToString())).Append("</title></head><body>");
			html.Append("<h1>").Append(WebUtility.HtmlEncode(dataSource.ToString())).Append("</h1><table border=\"1\">");
			html.Append("<tr><th>Name</th><th>Folder</th><th>Type</th><th>Host</th></tr>");
			foreach (Connection entry in entries)
			{
				html.Append("<tr><td>").Append(WebUtility.HtmlEncode(entry.Name ?? string.Empty))
					.Append("</td><td>").Append(WebUtility.HtmlEncode(entry.Group ?? string.Empty))
					.Append("</td><td>").Append(WebUtility.HtmlEncode(entry.ConnectionType.ToString()))
					.Append("</td><td>").Append(WebUtility.HtmlEncode(entry.Host ?? string.Empty))
					.Append("</td></tr>");
			}

			html.Append("</table></body></html>");
			return html.ToString();
		}
	}
}
