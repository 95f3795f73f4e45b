namespace Daldevel.RemoteDesktopManager.Localization.ConnectionDialog
{
	/// <summary>
	/// Texts of the entry and data source dialogs.
	/// </summary>
	public static class Strings
	{
		public const string UnknownAddOn = "Unknown add-on";
	}
}
