namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Logged when an entry is exported.
	/// </summary>
	public class ConnectionLogEntryExported : ConnectionClosedEvent
	{
		public ConnectionLogEntryExported(Connection connection, string dataSourceID, LogConnectionExportedFormat format)
			: base(connection, dataSourceID, "Entry exported (" + format + ")")
		{
			Format = format;
		}

		public LogConnectionExportedFormat Format { get; private set; }
	}
}
