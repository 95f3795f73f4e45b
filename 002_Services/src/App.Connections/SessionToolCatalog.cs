using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The session tools (AppServices.SessionTools). The program registers none of its own.
	/// </summary>
	public class SessionToolCatalog : CatalogBase<SessionToolConnectionType, SessionToolDescriptor>
	{
		public SessionToolDescriptor[] Handlers
		{
			get { return new SessionToolDescriptor[0]; }
		}
	}
}
