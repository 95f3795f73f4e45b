namespace Daldevel.RemoteDesktopManager.Localization
{
	/// <summary>
	/// Common words of the program.
	/// </summary>
	public static class CoreStrings
	{
		public const string Connection = "Connection";
	}
}
