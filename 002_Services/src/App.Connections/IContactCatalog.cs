namespace App.Connections
{
	/// <summary>
	/// The contact types and their handlers.
	/// </summary>
	public interface IContactCatalog
	{
		Daldevel.RemoteDesktopManager.Business.IContactHandler[] Handlers { get; }
	}
}
