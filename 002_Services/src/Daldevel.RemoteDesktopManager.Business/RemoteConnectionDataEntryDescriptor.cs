namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: RemoteConnection.
	/// </summary>
	public class RemoteConnectionDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public RemoteConnectionDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "RemoteConnection")
		{
		}
	}
}
