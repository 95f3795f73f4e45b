namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: WindowsVaultFormFill.
	/// </summary>
	public class WindowsVaultFormFillDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public WindowsVaultFormFillDataEntryDescriptor()
			: base(DataEntryConnectionType.Web, string.Empty, "WindowsVaultFormFill")
		{
		}
	}
}
