namespace App.Connections
{
	/// <summary>
	/// Stand-in for the client of the Duo Auth API (an outside service that cannot be reached here):
	/// it keeps the API settings given by the server; the Duo calls themselves go through the server.
	/// </summary>
	public static class DuoClient
	{
		public static string IntegrationKey { get; private set; }

		public static string SecretKey { get; private set; }

		public static string ApiHostname { get; private set; }

		public static void Configure(string integrationKey, string secretKey, string apiHostname)
		{
			IntegrationKey = integrationKey;
			SecretKey = secretKey;
			ApiHostname = apiHostname;
		}
	}
}
