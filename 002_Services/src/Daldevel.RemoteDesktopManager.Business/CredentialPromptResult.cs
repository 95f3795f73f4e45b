namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Answer to the prompt that picks the kind of credentials of an entry.
	/// </summary>
	public class CredentialPromptResult
	{
		public bool Canceled { get; set; }

		public CredentialResolverConnectionType CredentialType { get; set; }

		public string ConnectionSubType { get; set; }
	}
}
