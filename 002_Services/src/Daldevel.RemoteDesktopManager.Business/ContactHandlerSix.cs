namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of the Friend contact type.
	/// </summary>
	public class ContactHandlerSix : IContactHandler
	{
		public ContactHandlerSix()
			: base(ContactConnectionType.Friend, "Friend")
		{
		}
	}
}
