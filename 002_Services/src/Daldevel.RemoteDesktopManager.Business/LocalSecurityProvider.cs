namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The default security provider: entries are stored as they are, the data source protects them.
	/// </summary>
	public class LocalSecurityProvider : SecurityProviderBase
	{
		public override string DisplayName
		{
			get { return "Default"; }
		}

		public override string HelpText
		{
			get { return "Entries are saved as they are; the data source (its access rights and its own encryption) protects them."; }
		}
	}
}
