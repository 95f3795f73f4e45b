using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum TwoFactorAuthenticationType
	{
		Duo,
		Email,
		FIDO,
		FIDODuo2Fa,
		GoogleAuthenticator,
		None,
		RadiusSecurID,
		SMS,
		SafeNetEtoken,
		Yubikey
	}
}
