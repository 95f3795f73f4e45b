using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A local account of a remote machine (the WMI class Win32_Account): the values of the inventory row it becomes,
	/// except that WMI gives the SID type as a number.
	/// </summary>
	public class RemoteAccount : SystemInventory.LocalAccount
	{
		public new byte SIDType { get; set; }

		/// <summary>Same as <see cref="SystemInventory.LocalAccount.AccountStatus"/> (the WMI name).</summary>
		public string Status
		{
			get { return AccountStatus; }
			set { AccountStatus = value; }
		}
	}
}
