namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of one contact type.
	/// </summary>
	public abstract class IContactHandler : SubTypeContactHandler
	{
		protected IContactHandler(ContactConnectionType contactType, string description)
			: base(contactType, string.Empty, description)
		{
		}

		public ContactConnectionType ContactType
		{
			get { return (ContactConnectionType)TypeValue; }
		}
	}
}
