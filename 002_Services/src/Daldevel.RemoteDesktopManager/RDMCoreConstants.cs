namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Constants shared by the server clients.
	/// </summary>
	public static class RDMCoreConstants
	{
		/// <summary>
		/// End of the web API address of Remote Desktop Manager Online, appended to the server address.
		/// </summary>
		public const string RDMOUrlEnd = "/api/";
	}
}
