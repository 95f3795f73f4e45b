using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Daldevel.RemoteDesktopManager.AuthAnvilPasswordService
{
	/// <summary>
	/// WCF client of the AuthAnvil Password Server (a basic HTTP SOAP service). The binding is built in code from the
	/// service address (transport security with a client certificate for https), under the endpoint name given.
	/// </summary>
	public class AAPSServiceClient : ClientBase<IAAPSService>, IAAPSService
	{
		internal const string ContractNamespace = "http://tempuri.org/";

		public AAPSServiceClient(string endpointConfigurationName, string remoteAddress)
			: base(CreateBinding(endpointConfigurationName, remoteAddress), new EndpointAddress(remoteAddress))
		{
		}

		private static Binding CreateBinding(string endpointConfigurationName, string remoteAddress)
		{
			var binding = new BasicHttpBinding();
			binding.Name = endpointConfigurationName;
			binding.MaxReceivedMessageSize = 4 * 1024 * 1024;
			if (remoteAddress != null && remoteAddress.StartsWith(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase))
			{
				binding.Security.Mode = BasicHttpSecurityMode.Transport;
				binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
			}

			return binding;
		}

		public string Logon2(ref string errorMessage, string userName, int organizationID, string password)
		{
			return Channel.Logon2(ref errorMessage, userName, organizationID, password);
		}

		public bool Logout(ref string errorMessage, ref bool result, string sessionToken)
		{
			return Channel.Logout(ref errorMessage, ref result, sessionToken);
		}

		public ThirdPartyPasswordRecord[] GetPasswordListGuid(ref string errorMessage, ref bool result, string sessionToken, string thumbprint)
		{
			return Channel.GetPasswordListGuid(ref errorMessage, ref result, sessionToken, thumbprint);
		}

		public ThirdPartyAccessRecord GetPasswordGuid(ref string errorMessage, ref bool result, string sessionToken, string thumbprint, Guid passwordGuid)
		{
			return Channel.GetPasswordGuid(ref errorMessage, ref result, sessionToken, thumbprint, passwordGuid);
		}

		public ThirdPartyAccessRecord GetPrivatePasswordGuid(ref string errorMessage, ref bool result, string sessionToken, string thumbprint, Guid passwordGuid, string vaultKey)
		{
			return Channel.GetPrivatePasswordGuid(ref errorMessage, ref result, sessionToken, thumbprint, passwordGuid, vaultKey);
		}
	}
}
