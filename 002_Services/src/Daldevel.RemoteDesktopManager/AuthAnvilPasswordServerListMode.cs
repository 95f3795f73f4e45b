namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Which AuthAnvil Password Server vaults an entry lists.
	/// </summary>
	public enum AuthAnvilPasswordServerListMode
	{
		PersonalAndPrivate = 0,
		PersonalOnly = 1,
		PrivateOnly = 2
	}
}
