namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The computer system of a remote machine (the WMI class Win32_ComputerSystem).
	/// </summary>
	public class RemoteComputerSystem
	{
		public string Domain { get; set; }

		public string Manufacturer { get; set; }

		public string Model { get; set; }

		public uint NumberOfProcessors { get; set; }

		public string SystemType { get; set; }
	}
}
