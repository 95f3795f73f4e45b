using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings stored inside a data source by its administrator (policy shared by every user of the data source).
	/// Serialized with the XML serializer (data source settings table, offline cache, RDMS/RDMO settings blob).
	/// A new instance holds the permissive defaults used when a data source has no settings.
	/// </summary>
	[Serializable]
	public class DataSourceSettings
	{
		public DataSourceSettings()
		{
			AllowAccessMacPVM = true;
			AllowAccessMacRDM = true;
			AllowAttachments = true;
			AllowClipboardPassword = true;
			AllowConnectionLogs = true;
			AllowLocalSpecificSettings = true;
			AllowLogCommentsEditing = true;
			AllowOfflineCaching = true;
			AllowOfflineEdit = true;
			AllowOfflineMode = true;
			AllowRevealPassword = true;
			AllowSendKeyPassword = true;
			AllowUserSpecificSettings = true;
			OfflineMode = OfflineMode.Enabled;
			PromptForOfflinePassword = PromptForOfflinePassword.Never;
			ExcludedTypes = string.Empty;
			DataSourceVariables = new List<DataSourceVariable>();
		}

		#region Identification

		/// <summary>
		/// Unique identifier of the database, generated the first time the settings are saved.
		/// </summary>
		public string DBID { get; set; }

		public string Serial { get; set; }

		public string JumpSerial { get; set; }

		public string SystemMessage { get; set; }

		public bool HideRegistration { get; set; }

		/// <summary>
		/// Whether entries may hold sub connections (Default: as the product allows).
		/// </summary>
		public DefaultBoolean AllowSubConnection { get; set; }

		/// <summary>
		/// The second factor that new users of the data source get.
		/// </summary>
		public TwoFactorAuthenticationType DefaultTwoFactorAuthentication { get; set; }

		#endregion

		#region Security provider

		public string SecurityProviderName { get; set; }

		public string SecurityProviderSettings { get; set; }

		#endregion

		#region Client access and versions

		public bool AllowAccessMacRDM { get; set; }

		public bool AllowAccessMacPVM { get; set; }

		public bool CheckMinimalVersion { get; set; }

		public bool CheckMinimalVersionMac { get; set; }

		public bool CheckMaximalVersionMac { get; set; }

		public string RDMInstallerPath { get; set; }

		public string RDMInstallerPathMac { get; set; }

		public string RDMMinimalVersion { get; set; }

		public string RDMMinimalVersionMac { get; set; }

		public string RDMMaximalVersionMac { get; set; }

		public string PVMInstallerPath { get; set; }

		public string PVMInstallerPathMac { get; set; }

		public string PVMMinimalVersion { get; set; }

		public string PVMMinimalVersionMac { get; set; }

		public string PVMMaximalVersionMac { get; set; }

		public string MinimalMacVersionMessage { get; set; }

		public string MaximalMacVersionMessage { get; set; }

		public bool DisableAutoUpdate { get; set; }

		#endregion

		#region Features

		public bool AllowAttachments { get; set; }

		public bool AllowConnectionLogs { get; set; }

		public bool AllowLogCommentsEditing { get; set; }

		public bool AllowLocalSpecificSettings { get; set; }

		public bool AllowUserSpecificSettings { get; set; }

		public bool DisableDragAndDrop { get; set; }

		public bool DisablePrivateVault { get; set; }

		public bool DisableRdmAgentAndJump { get; set; }

		public bool DisableSharedFavorites { get; set; }

		/// <summary>
		/// Connection types (type IDs separated by commas or semicolons) that may not be used in the data source.
		/// </summary>
		public string ExcludedTypes { get; set; }

		/// <summary>
		/// Folder of the templates shared by the users of the data source.
		/// </summary>
		public string DefaultTemplatePath { get; set; }

		/// <summary>
		/// Activity on private vault entries is written to the data source log too.
		/// </summary>
		public bool IncludePrivateVaultLogs { get; set; }

		/// <summary>
		/// Variables defined for every user of the data source.
		/// </summary>
		public List<DataSourceVariable> DataSourceVariables { get; set; }

		public bool IsTypeExcluded(string typeId)
		{
			if (string.IsNullOrEmpty(typeId) || string.IsNullOrEmpty(ExcludedTypes))
			{
				return false;
			}

			return ExcludedTypes.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Any(t => string.Equals(t.Trim(), typeId, StringComparison.OrdinalIgnoreCase));
		}

		#endregion

		#region Passwords

		public bool AllowClipboardPassword { get; set; }

		public bool AllowRevealPassword { get; set; }

		public bool AllowSendKeyPassword { get; set; }

		/// <summary>
		/// Password of the data source, stored in clear text by old versions (kept for compatibility).
		/// </summary>
		public string ConnectionUnsafePassword { get; set; }

		public bool DisableDataSourcePassword { get; set; }

		public bool DisableLocalPassword { get; set; }

		public bool DisablePasswordVariable { get; set; }

		public bool DisableSharedPassword { get; set; }

		public bool DisableToolPassword { get; set; }

		public bool DisableUserSpecificSettingsPassword { get; set; }

		public bool ForceApplicationPasswordWindows { get; set; }

		/// <summary>
		/// Seconds after which a password copied to the clipboard is cleared (0: never).
		/// </summary>
		public int PasswordClipboard { get; set; }

		/// <summary>
		/// Number of previous passwords kept in an entry's history (0: none).
		/// </summary>
		public int PasswordHistory { get; set; }

		#endregion

		#region Lock

		public bool AutoLockOnIdle { get; set; }

		public bool AutoLockOnMinimize { get; set; }

		/// <summary>
		/// Idle minutes before the application locks itself.
		/// </summary>
		public int AutoLockTimeOut { get; set; }

		#endregion

		#region Offline

		public bool AllowOfflineCaching { get; set; }

		public bool AllowOfflineEdit { get; set; }

		public bool AllowOfflineMode { get; set; }

		/// <summary>
		/// Offline capabilities the data source allows to its users.
		/// </summary>
		public OfflineMode OfflineMode { get; set; }

		/// <summary>
		/// Days before the offline cache expires (below 1: one year).
		/// </summary>
		public int OfflineModeExpiration { get; set; }

		public PromptForOfflinePassword PromptForOfflinePassword { get; set; }

		#endregion
	}
}
