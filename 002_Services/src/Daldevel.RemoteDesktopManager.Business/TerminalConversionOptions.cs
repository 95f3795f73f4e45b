namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The run of the conversion of PuTTY/Rebex entries to Daldevel Terminal entries: the target protocol.
	/// </summary>
	public class TerminalConversionOptions : BatchActionArgs
	{
		public BatchActionDaldevelTerminalConnectionType ConnectionType { get; set; }
	}
}
