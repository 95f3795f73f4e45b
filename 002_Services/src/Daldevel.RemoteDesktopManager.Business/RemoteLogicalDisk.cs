namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A logical disk of a remote machine (the WMI class Win32_LogicalDisk).
	/// </summary>
	public class RemoteLogicalDisk
	{
		public uint DriveType { get; set; }

		public string FileSystem { get; set; }

		public ulong FreeSpace { get; set; }

		public string Name { get; set; }

		public ulong Size { get; set; }
	}
}
