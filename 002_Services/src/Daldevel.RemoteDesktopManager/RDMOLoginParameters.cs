using System;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// What a client sends with a login on a server (RDMS, RDMO): the credentials, the client and its version,
	/// the repository and the two-factor answer.
	/// </summary>
	[Serializable]
	public class RDMOLoginParameters
	{
		public string UserName { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// The password hashed/encrypted for the server (never the clear text).
		/// </summary>
		public string SafePassword { get; set; }

		public string DataSourceID { get; set; }

		public string RepositoryID { get; set; }

		public string Client { get; set; }

		public string Platform { get; set; }

		public string Version { get; set; }

		public string PublicIPAddress { get; set; }

		public string TwoFactorID { get; set; }

		/// <summary>
		/// The two-factor information (XML) that goes with the login.
		/// </summary>
		public string Twofactor { get; set; }
	}
}
