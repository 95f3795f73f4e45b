namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: GenericCredential.
	/// </summary>
	public class GenericCredentialDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public GenericCredentialDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "")
		{
		}
	}
}
