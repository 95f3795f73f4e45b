namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Customer contact type.
	/// </summary>
	public class ContactHandlerThree : IContactHandler
	{
		public ContactHandlerThree()
			: base(ContactConnectionType.Customer, "Customer")
		{
		}
	}
}
