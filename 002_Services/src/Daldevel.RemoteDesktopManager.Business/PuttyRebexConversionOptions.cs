namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The run of the conversion of Daldevel Terminal entries to PuTTY/Rebex entries: the target kind.
	/// </summary>
	public class PuttyRebexConversionOptions : BatchActionArgs
	{
		public BatchActionPuttyRebexConnectionType ConnectionType { get; set; }
	}
}
