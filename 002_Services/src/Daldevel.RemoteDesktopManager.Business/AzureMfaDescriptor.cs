namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Azure Multi-Factor Authentication, asked by the server.
	/// </summary>
	public class AzureMfaDescriptor : ServerTwoFactorDescriptor
	{
		public override TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.AzureMfa; }
		}

		public override string Name
		{
			get { return "Azure MFA"; }
		}
	}
}
