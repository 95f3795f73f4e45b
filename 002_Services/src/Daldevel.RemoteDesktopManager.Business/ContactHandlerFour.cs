namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Employee contact type.
	/// </summary>
	public class ContactHandlerFour : IContactHandler
	{
		public ContactHandlerFour()
			: base(ContactConnectionType.Employee, "Employee")
		{
		}
	}
}
