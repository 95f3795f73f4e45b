namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A catalogue of the handlers of one family of entry types.
	/// </summary>
	public interface CatalogBase<TConnectionType, THandler>
	{
		THandler[] Handlers { get; }
	}
}
