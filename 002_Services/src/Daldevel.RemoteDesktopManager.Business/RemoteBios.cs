using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The BIOS of a remote machine (the WMI class Win32_BIOS).
	/// </summary>
	public class RemoteBios
	{
		public string Caption { get; set; }

		public string Manufacturer { get; set; }

		public DateTime ReleaseDate { get; set; }

		public string SerialNumber { get; set; }
	}
}
