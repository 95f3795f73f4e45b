using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A program installed on a remote machine (the WMI class Win32_Product): the values of the inventory row it
	/// becomes, except that WMI gives the install state as text and the word count unsigned.
	/// </summary>
	public class RemoteProgram : SystemInventory.InstalledProgram
	{
		public new string InstallState { get; set; }

		public new uint WordCount { get; set; }
	}
}
