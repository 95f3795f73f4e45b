namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Supplier contact type.
	/// </summary>
	public class ContactHandlerSeven : IContactHandler
	{
		public ContactHandlerSeven()
			: base(ContactConnectionType.Supplier, "Supplier")
		{
		}
	}
}
