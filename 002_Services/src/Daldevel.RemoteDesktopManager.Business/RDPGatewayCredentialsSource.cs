namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Remote Desktop gateway credential source (the values of the "gatewaycredentialssource" setting).
	/// </summary>
	public enum RDPGatewayCredentialsSource
	{
		AskForPassword = 0,
		SmartCard = 1,
		UseLoggedOnUserCredentials = 2,
		Basic = 3,
		AllowUserToSelectLater = 4
	}
}
