namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: HttpBasicAccess.
	/// </summary>
	public class HttpBasicAccessDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public HttpBasicAccessDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "HttpBasicAccess")
		{
		}
	}
}
