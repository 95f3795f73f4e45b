namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: LoginPageUrl.
	/// </summary>
	public class LoginPageUrlDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public LoginPageUrlDataEntryDescriptor()
			: base(DataEntryConnectionType.Web, string.Empty, "")
		{
		}
	}
}
