namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The private key of an entry's credentials, with its pass phrase.
	/// </summary>
	public class DataPrivateKey
	{
		public string PrivateKey { get; set; }

		public string PassPhrase { get; set; }
	}
}
