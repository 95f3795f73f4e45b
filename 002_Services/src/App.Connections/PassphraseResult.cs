namespace App.Connections
{
	/// <summary>
	/// Answer to the passphrase prompt of a keychain.
	/// </summary>
	public class PassphraseResult
	{
		public bool Canceled { get; set; }

		public string Passphrase { get; set; }
	}
}
