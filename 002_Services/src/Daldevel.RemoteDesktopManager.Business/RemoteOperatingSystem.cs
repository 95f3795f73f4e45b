using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The operating system of a remote machine (the WMI class Win32_OperatingSystem).
	/// </summary>
	public class RemoteOperatingSystem
	{
		public uint BuildNumber { get; set; }

		public string CSDVersion { get; set; }

		public string CSName { get; set; }

		public ulong FreePhysicalMemory { get; set; }

		public ulong FreeVirtualMemory { get; set; }

		public DateTime InstallDate { get; set; }

		public DateTime LastBootUpTime { get; set; }

		public string Locale { get; set; }

		public string Manufacturer { get; set; }

		public string Name { get; set; }

		public uint OSType { get; set; }

		public uint ServicePackMajorVersion { get; set; }

		public uint ServicePackMinorVersion { get; set; }

		public ulong SizeStoredInPagingFiles { get; set; }

		public ulong TotalVirtualMemorySize { get; set; }

		public ulong TotalVisibleMemorySize { get; set; }

		public string Version { get; set; }

		public string WindowsDirectory { get; set; }
	}
}
