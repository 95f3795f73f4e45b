using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An update installed on a remote machine (the WMI class Win32_QuickFixEngineering): the same values as the
	/// inventory row it becomes.
	/// </summary>
	public class RemoteQuickFixEngineering : SystemInventory.QuickFixEngineering
	{
	}
}
