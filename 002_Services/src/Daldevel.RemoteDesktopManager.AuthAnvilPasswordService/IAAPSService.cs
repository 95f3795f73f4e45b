using System;
using System.ServiceModel;

namespace Daldevel.RemoteDesktopManager.AuthAnvilPasswordService
{
	/// <summary>
	/// The operations of the AuthAnvil Password Server web service that the client calls.
	/// </summary>
	[ServiceContract(Namespace = AAPSServiceClient.ContractNamespace, ConfigurationName = "IAAPS")]
	public interface IAAPSService
	{
		[OperationContract]
		string Logon2(ref string errorMessage, string userName, int organizationID, string password);

		[OperationContract]
		bool Logout(ref string errorMessage, ref bool result, string sessionToken);

		[OperationContract]
		ThirdPartyPasswordRecord[] GetPasswordListGuid(ref string errorMessage, ref bool result, string sessionToken, string thumbprint);

		[OperationContract]
		ThirdPartyAccessRecord GetPasswordGuid(ref string errorMessage, ref bool result, string sessionToken, string thumbprint, Guid passwordGuid);

		[OperationContract]
		ThirdPartyAccessRecord GetPrivatePasswordGuid(ref string errorMessage, ref bool result, string sessionToken, string thumbprint, Guid passwordGuid, string vaultKey);
	}
}
