using System;
using System.Runtime.Serialization;

namespace Daldevel.RemoteDesktopManager.AuthAnvilPasswordService
{
	/// <summary>
	/// A password listed by the AuthAnvil Password Server (data contract of its service).
	/// </summary>
	[DataContract(Name = "ThirdPartyPasswordRecord", Namespace = AAPSServiceClient.ContractNamespace)]
	public class ThirdPartyPasswordRecord
	{
		[DataMember]
		public Guid passwordGuid { get; set; }

		[DataMember]
		public string passwordName { get; set; }

		[DataMember]
		public string vaultName { get; set; }

		[DataMember]
		public bool privatePass { get; set; }
	}
}
