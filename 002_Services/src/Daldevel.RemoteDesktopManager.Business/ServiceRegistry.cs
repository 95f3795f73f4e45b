namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The shared services of the business layer.
	/// </summary>
	public static class ServiceRegistry
	{
		private static readonly SecurityProviderService securityProviderService = new SecurityProviderService();

		public static SecurityProviderService SecurityProviderService
		{
			get { return securityProviderService; }
		}
	}
}
