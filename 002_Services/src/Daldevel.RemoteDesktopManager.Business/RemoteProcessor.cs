namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A processor of a remote machine (the WMI class Win32_Processor).
	/// </summary>
	public class RemoteProcessor
	{
		public ushort Architecture { get; set; }

		public uint CurrentClockSpeed { get; set; }

		public string Name { get; set; }
	}
}
