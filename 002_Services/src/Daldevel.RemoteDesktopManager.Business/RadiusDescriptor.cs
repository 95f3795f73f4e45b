namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A RADIUS server (RSA SecurID and others) asked by the server with the code of the user's token.
	/// </summary>
	public class RadiusDescriptor : ServerTwoFactorDescriptor
	{
		public override TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.RadiusSecurID; }
		}

		public override string Name
		{
			get { return "RADIUS"; }
		}
	}
}
