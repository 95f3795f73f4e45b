using System;
using System.Runtime.Serialization;

namespace Daldevel.RemoteDesktopManager.AuthAnvilPasswordService
{
	/// <summary>
	/// The credentials of a password read from the AuthAnvil Password Server (data contract of its service).
	/// </summary>
	[DataContract(Name = "ThirdPartyAccessRecord", Namespace = AAPSServiceClient.ContractNamespace)]
	public class ThirdPartyAccessRecord
	{
		[DataMember]
		public Guid passwordGuid { get; set; }

		[DataMember]
		public string passwordName { get; set; }

		[DataMember]
		public string domainName { get; set; }

		[DataMember]
		public string username { get; set; }

		[DataMember]
		public string password { get; set; }
	}
}
