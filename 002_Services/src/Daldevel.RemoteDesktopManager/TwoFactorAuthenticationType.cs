namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Second factor used to log in.
	/// </summary>
	public enum TwoFactorAuthenticationType
	{
		None = 0,
		GoogleAuthenticator = 1,
		Yubikey = 2,
		Email = 3,
		Duo = 4,
		SMS = 5,
		SafeNetEtoken = 6,
		AuthAnvil = 7,
		RadiusSecurID = 8,
		FIDO = 9,
		FIDODuo2Fa = 10,
		AzureMfa = 11,
		VascoSoap = 12
	}
}
