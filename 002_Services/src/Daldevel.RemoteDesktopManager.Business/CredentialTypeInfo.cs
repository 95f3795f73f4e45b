namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Description of one credential type.
	/// </summary>
	public class CredentialTypeInfo : SubTypeContactHandler
	{
		public CredentialTypeInfo(CredentialResolverConnectionType credentialType, string subType, string description)
			: base(credentialType, subType, description)
		{
		}

		public new CredentialResolverConnectionType TypeValue
		{
			get { return (CredentialResolverConnectionType)base.TypeValue; }
		}
	}
}
