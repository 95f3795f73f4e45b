namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Duo Security: a push, a call, a text or a passcode confirmed on a device enrolled with Duo.
	/// </summary>
	public class DuoDescriptor : ServerTwoFactorDescriptor
	{
		public override TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.Duo; }
		}

		public override string Name
		{
			get { return "Duo"; }
		}
	}
}
