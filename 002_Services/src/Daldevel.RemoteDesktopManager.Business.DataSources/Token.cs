namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>
	/// Tokens of the schema-upgrade steps that need work of their own before or after they run (UpgradeScript.Token).
	/// </summary>
	public static class Token
	{
		public const string VERSION_START = "VERSION_START";

		public const string VERSION_IF = "VERSION_IF";

		public const string Select = "SELECT";
	}
}
