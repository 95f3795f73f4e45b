using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// What a server says about a data source: name, subscription and licence, allowed features, usage and limits
	/// (sizes in kilobytes), as the server web API carries it (see <see cref="RDMODataSourceInfo"/>).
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
			return ResultConverter.CopyProperties(this, new RDMODataSourceInfo());
		}
	}
}
