namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Business contact type.
	/// </summary>
	public class ContactHandlerTwo : IContactHandler
	{
		public ContactHandlerTwo()
			: base(ContactConnectionType.Business, "Business contact")
		{
		}
	}
}
