namespace App.Connections
{
	/// <summary>
	/// The kinds of request of the web browser extension (Cmd.RequestType).
	/// </summary>
	public static class RequestType
	{
		/// <summary>Checks that the pairing is still known.</summary>
		public const string GetInfo = "GetInfo";

		/// <summary>Asks to pair (link) the extension, offering its AES key.</summary>
		public const string GetEntries = "GetEntries";

		public const string GetCredentials = "GetCredentials";

		public const string GetAllCredentials = "GetAllCredentials";

		/// <summary>Counts the entries that match a URL.</summary>
		public const string GetConnections = "GetConnections";

		public const string GetAllEntries = "GetAllEntries";

		public const string SaveCredentials = "SaveCredentials";
	}
}
