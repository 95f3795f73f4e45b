namespace Daldevel.RemoteDesktopManager.Localization
{
	/// <summary>
	/// General messages of the program.
	/// </summary>
	public static class GeneralStrings
	{
		public const string LoadingDataFailure = "Unable to load the data: {0}";

		public const string LoadingDataFailureGlobalMessage = "Unable to load the data of the file {0}.";
	}
}
