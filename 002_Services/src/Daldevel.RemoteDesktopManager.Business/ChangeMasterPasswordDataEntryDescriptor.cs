namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: ChangeMasterPassword.
	/// </summary>
	public class ChangeMasterPasswordDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public ChangeMasterPasswordDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "ChangeMasterPassword")
		{
		}
	}
}
