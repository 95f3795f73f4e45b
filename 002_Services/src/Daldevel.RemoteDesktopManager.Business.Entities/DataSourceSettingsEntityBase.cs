using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The settings of a server data source: the values that the web API entity (<see cref="DataSourceSettingsEntity"/>)
	/// and the object sent to and read from the SOAP services (<see cref="RDMODataSourceSettings"/>) share.
	/// </summary>
	[Serializable]
	public abstract class DataSourceSettingsEntityBase
	{
		public string DBID { get; set; }

		public bool AllowLogCommentsEditing { get; set; }

		public bool AutoLockOnIdle { get; set; }

		public bool AutoLockOnMinimize { get; set; }

		public int AutoLockTimeOut { get; set; }

		public string ConnectionUnsafePassword { get; set; }

		public bool DisableDragAndDrop { get; set; }

		public bool DisableToolPassword { get; set; }

		public bool DisablePrivateVault { get; set; }

		public bool DisableDataSourcePassword { get; set; }

		public bool DisableUserSpecificSettingsPassword { get; set; }

		public string ExcludedTypes { get; set; }

		public bool HideRegistration { get; set; }

		public bool CheckMinimalVersion { get; set; }

		public string Serial { get; set; }

		public string JumpSerial { get; set; }

		public string SystemMessage { get; set; }

		public string RDMInstallerPath { get; set; }

		public string RDMMinimalVersion { get; set; }

		public string PVMInstallerPath { get; set; }

		public string PVMMinimalVersion { get; set; }

		public bool AllowOfflineCaching { get; set; }

		public bool AllowOfflineMode { get; set; }

		public bool AllowOfflineEdit { get; set; }

		public string SecurityProviderName { get; set; }

		public string SecurityProviderSettings { get; set; }

		public bool AllowAttachments { get; set; }

		public bool AllowClipboardPassword { get; set; }

		public bool AllowConnectionLogs { get; set; }

		public bool AllowLocalSpecificSettings { get; set; }

		public bool AllowRevealPassword { get; set; }

		public bool AllowSendKeyPassword { get; set; }

		public bool AllowUserSpecificSettings { get; set; }

		public bool ForceApplicationPasswordWindows { get; set; }

		public bool DisableAutoUpdate { get; set; }

		public bool DisableSharedFavorites { get; set; }

		public PromptForOfflinePassword PromptForOfflinePassword { get; set; }

		public bool DisableLocalPassword { get; set; }

		public bool DisablePasswordVariable { get; set; }

		public bool DisableSharedPassword { get; set; }

		public bool DisableRdmAgentAndJump { get; set; }

		public int OfflineModeExpiration { get; set; }

		public int PasswordClipboard { get; set; }

		public int PasswordHistory { get; set; }

		/// <summary>
		/// The data source settings serialized as XML (the whole <see cref="Daldevel.RemoteDesktopManager.Business.DataSourceSettings"/>).
		/// </summary>
		public string Settings { get; set; }

		public string RepositoryID { get; set; }

		public string ConnectionCacheID { get; set; }

		public string IntelligentCacheID { get; set; }

		/// <summary>
		/// Version of the entries on the server when the settings were read.
		/// </summary>
		public byte[] Version { get; set; }

		public bool IsConnectionCached { get; set; }
	}
}
