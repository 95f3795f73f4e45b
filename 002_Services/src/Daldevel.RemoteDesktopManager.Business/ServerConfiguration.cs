namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The configuration of a Remote Desktop Manager Server instance: its database, the ways its users log in,
	/// its version and its user limit (negative: none).
	/// </summary>
	public class ServerConfiguration
	{
		public ServerConfiguration()
		{
			MaxUserCount = -1;
		}

		public string ConnectionString { get; set; }

		public string Version { get; set; }

		public int MaxUserCount { get; set; }

		public bool AllowLoginEmail { get; set; }

		public bool AuthenticationWithDomain { get; set; }

		public bool AuthenticationWithMembership { get; set; }

		public bool AuthenticationWithLocalMachine { get; set; }

		public bool AuthenticationWithDatabase { get; set; }
	}
}
