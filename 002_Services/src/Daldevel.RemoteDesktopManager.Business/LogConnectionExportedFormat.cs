namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Format an entry was exported to.
	/// </summary>
	public enum LogConnectionExportedFormat
	{
		Rdm,
		Xml,
		Csv,
		Html
	}
}
