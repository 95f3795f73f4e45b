using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// What the server web API says about a data source (see <see cref="RDMODataSourceInfo"/>).
	/// </summary>
	[Serializable]
	public class DataSourceInfoEntity
	{
		public Guid ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public bool IsEnabled { get; set; }

		public bool IsTrial { get; set; }

		public SubscriptionProductType SubscriptionType { get; set; }

		public string License { get; set; }

		public DateTime? LicenseExpiration { get; set; }

		public bool AllowAttachments { get; set; }

		public bool AllowConnectionLogs { get; set; }

		public bool AllowSharing { get; set; }

		public int ConnectionCount { get; set; }

		public int MaxConnectionCount { get; set; }

		public int UserCount { get; set; }

		public int MaxUserCount { get; set; }

		public int AttachmentSize { get; set; }

		public int MaxAttachmentSize { get; set; }

		public RDMODataSourceInfo ToRDMODataSourceInfo()
		{
			return new RDMODataSourceInfo
			{
				ID = ID,
				Name = Name,
				Description = Description,
				IsEnabled = IsEnabled,
				IsTrial = IsTrial,
				SubscriptionType = SubscriptionType,
				License = License,
				LicenseExpiration = LicenseExpiration,
				AllowAttachments = AllowAttachments,
				AllowConnectionLogs = AllowConnectionLogs,
				AllowSharing = AllowSharing,
				ConnectionCount = ConnectionCount,
				MaxConnectionCount = MaxConnectionCount,
				UserCount = UserCount,
				MaxUserCount = MaxUserCount,
				AttachmentSize = AttachmentSize,
				MaxAttachmentSize = MaxAttachmentSize
			};
		}
	}
}
