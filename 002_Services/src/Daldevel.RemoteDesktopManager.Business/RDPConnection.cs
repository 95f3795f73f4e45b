using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Remote Desktop settings of an entry.
	/// </summary>
	[Serializable]
	public class RDPConnection
	{
		public string UserName { get; set; } = string.Empty;

		public string Domain { get; set; } = string.Empty;

		public RDPType RDPType { get; set; }

		public string HyperVInstanceID { get; set; } = string.Empty;

		public bool NetworkLevelAuthentication { get; set; }

		public bool RedirectDirectX { get; set; }

		public RDPVideoPlaybackMode VideoPlaybackMode { get; set; } = RDPVideoPlaybackMode.Default;

		public string RemoteApplicationProgram { get; set; } = string.Empty;

		public string LoadBalanceInfo { get; set; } = string.Empty;

		public bool UseRedirectionServerName { get; set; }

		public string WorkspaceId { get; set; } = string.Empty;

		/// <summary>Window placement of the session ("winposstr" setting).</summary>
		public string Winposstr { get; set; } = string.Empty;

		public string GatewayHostname { get; set; } = string.Empty;

		public string GatewayUserName { get; set; } = string.Empty;

		public string GatewayDomain { get; set; } = string.Empty;

		public string GatewayPassword { get; set; } = string.Empty;

		public string GatewayCredentialConnectionID { get; set; } = string.Empty;

		public string GatewayPersonalConnectionID { get; set; } = string.Empty;

		public RDPGatewayCredentialsSource GatewayCredentialsSource { get; set; }

		public RDPGatewayProfileUsageMethod GatewayProfileUsageMethod { get; set; }

		public RDPGatewayUsageMethod GatewayUsageMethod { get; set; }

		/// <summary>Check that the host answers before going through the gateway.</summary>
		public bool PingForGateway { get; set; }
	}
}
