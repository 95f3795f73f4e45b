namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Family contact type.
	/// </summary>
	public class ContactHandlerFive : IContactHandler
	{
		public ContactHandlerFive()
			: base(ContactConnectionType.Family, "Family")
		{
		}
	}
}
