namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Separator characters of entry paths.
	/// </summary>
	public static class Separator
	{
		/// <summary>
		/// Separates the folder (group) names of an entry's group path.
		/// </summary>
		public const char BACK_SLASH = '\\';
	}
}
