using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// An entry report over entries of the current data source: the page holds the report's style sheet
	/// (ProviderRegistry.ReadReportCss) and is saved to the HTML file the user names.
	/// </summary>
	public abstract class ReportProviderBase : IReportProvider
	{
		public abstract Guid Id { get; }

		public abstract string Name { get; }

		public virtual bool IsEnabled
		{
			get { return true; }
		}

		protected abstract bool Includes(Connection connection);

		public void Run()
		{
			List<Connection> connections = ConnectionHelper.AllConnections.Where(Includes).ToList();
			string page = string.Format("<html><head><title>{0}</title><style>{1}</style></head><body>{2}</body></html>",
				WebUtility.HtmlEncode(Name), ProviderRegistry.ReadReportCss(Id), ConnectionReport.BuildReport(connections, Name, null, true, true, false));
			AppServices.Dialogs.ShowSaveFileDialog("HTML|*.html", Name + ".html", true, true, file =>
			{
				if (!string.IsNullOrEmpty(file))
				{
					File.WriteAllText(file, page);
					ConsoleInteraction.WriteMessage(string.Format("{0}: {1} entries written to {2}", Name, connections.Count, file));
				}
			}, false);
		}
	}
}
