namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Vasco (OneSpan) Identikey tokens, checked by the server through the Vasco SOAP service.
	/// </summary>
	public class VascoSoapDescriptor : ServerTwoFactorDescriptor
	{
		public override TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.VascoSoap; }
		}

		public override string Name
		{
			get { return "Vasco"; }
		}
	}
}
