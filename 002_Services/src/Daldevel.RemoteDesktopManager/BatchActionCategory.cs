namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The menu group a batch action is listed in.
	/// </summary>
	public enum BatchActionCategory
	{
		None,
		Miscellaneous,
		Utilities
	}
}
