namespace Daldevel.RemoteDesktopManager.Localization
{
	/// <summary>
	/// Texts shown while the program works.
	/// </summary>
	public static class ControlStrings
	{
		public const string Loading_Data_dot_dot_dot = "Loading the data of {0}...";
	}
}
