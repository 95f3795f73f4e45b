using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An update installed on a remote machine (the WMI class Win32_QuickFixEngineering).
	/// </summary>
	public class RemoteQuickFixEngineering
	{
		public string Caption { get; set; }

		public string CSName { get; set; }

		public string Description { get; set; }

		public string FixComments { get; set; }

		public string FixStatus { get; set; }

		public string HotFixID { get; set; }

		public DateTime InstallDate { get; set; }

		public string InstalledBy { get; set; }

		public string InstalledOn { get; set; }

		public string Name { get; set; }

		public string ServicePackInEffect { get; set; }
	}
}
