namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The entries read by an import, before they are added.
	/// </summary>
	public class ConnectionImportResult
	{
		public ConnectionImportResult(string source)
		{
			Source = source ?? string.Empty;
			Connections = new Connection[0];
			Error = string.Empty;
		}

		/// <summary>Where the entries come from (a file, the clipboard...).</summary>
		public string Source { get; private set; }

		/// <summary>The entries read.</summary>
		public Connection[] Connections { get; set; }

		/// <summary>Why nothing could be read; empty when all went well.</summary>
		public string Error { get; set; }
	}
}
