namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Generic contact type.
	/// </summary>
	public class ContactHandlerOne : IContactHandler
	{
		public ContactHandlerOne()
			: base(ContactConnectionType.Generic, "Generic contact")
		{
		}
	}
}
