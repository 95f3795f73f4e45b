using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A local account of a remote machine (the WMI class Win32_Account).
	/// </summary>
	public class RemoteAccount
	{
		public string Caption { get; set; }

		public string ClassName { get; set; }

		public string Description { get; set; }

		public string Domain { get; set; }

		public DateTime InstallDate { get; set; }

		public string Name { get; set; }

		public string SID { get; set; }

		public byte SIDType { get; set; }

		public string Status { get; set; }
	}
}
