namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Messages of the server clients.
	/// </summary>
	public static class Translation
	{
		public const string CannotConnectModif = "Unable to reach the server: the changes could not be sent.";
	}
}
