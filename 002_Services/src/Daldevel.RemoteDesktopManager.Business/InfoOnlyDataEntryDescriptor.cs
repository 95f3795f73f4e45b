namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: InfoOnly.
	/// </summary>
	public class InfoOnlyDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public InfoOnlyDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "InfoOnly")
		{
		}
	}
}
