namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: ActiveDirectory.
	/// </summary>
	public class ActiveDirectoryDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public ActiveDirectoryDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "ActiveDirectory")
		{
		}
	}
}
