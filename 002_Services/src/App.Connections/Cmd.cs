namespace App.Connections
{
	/// <summary>
	/// A request of the web browser extension to the link (Linker), read from the JSON body of its HTTP request.
	/// Its values are encrypted with the AES key of the pairing and given in base 64; the nonce is the IV and the
	/// verifier is the nonce encrypted with that key.
	/// </summary>
	public class Cmd
	{
		public string RequestType { get; set; }

		/// <summary>Id of the pairing (set when the extension was linked).</summary>
		public string Id { get; set; }

		/// <summary>The AES key (base 64) that a pairing request offers.</summary>
		public string Key { get; set; }

		public string Nonce { get; set; }

		public string Verifier { get; set; }

		public string Url { get; set; }

		public string SubmitUrl { get; set; }

		public string Realm { get; set; }

		public string Login { get; set; }

		public string Password { get; set; }

		/// <summary>Id (hexadecimal) of the entry whose credentials are saved.</summary>
		public string Uuid { get; set; }

		/// <summary>Folder of the credential entry that a save creates.</summary>
		public string DestinationGroup { get; set; }
	}
}
