namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: AppleAppID.
	/// </summary>
	public class AppleAppIDDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public AppleAppIDDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "AppleAppID")
		{
		}
	}
}
