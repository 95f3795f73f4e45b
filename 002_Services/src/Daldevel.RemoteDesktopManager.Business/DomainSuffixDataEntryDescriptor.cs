namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: DomainSuffix.
	/// </summary>
	public class DomainSuffixDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DomainSuffixDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "DomainSuffix")
		{
		}
	}
}
