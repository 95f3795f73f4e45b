using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// What a Remote Desktop Manager Server says about itself (its server-info XML document): version, domain,
	/// enabled features and two-factor settings.
	/// </summary>
	[Serializable]
	public class WebServerInfo
	{
		public string DomainName { get; set; }

		public bool ProxyEnabled { get; set; }

		public bool LoginEmailEnabled { get; set; }

		public bool EventSubscriptionEnabled { get; set; }

		public bool Is2FATwilioActivated { get; set; }

		public TwoFactorAuthenticationType TwoFactorDefault { get; set; }

		public TwoFactorUsageType TwoFactorUsageType { get; set; }
	}
}
