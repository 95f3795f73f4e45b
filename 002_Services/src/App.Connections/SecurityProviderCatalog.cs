namespace App.Connections
{
	/// <summary>
	/// The security providers (AppServices.Providers): the same as SecurityProviders.
	/// </summary>
	public class SecurityProviderCatalog
	{
		public IConnectionSerializer ActiveProvider
		{
			get { return SecurityProviders.ActiveProvider; }
		}
	}
}
