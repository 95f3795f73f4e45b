using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The catalogue of the configured data sources and the current one. The data sources are kept in the
	/// application settings (AppConfig.ActionQueueSettings.DataSourceList); the current data source and its
	/// settings are ConnectionHelper's (the same objects under these names).
	/// </summary>
	public static class AppSettings
	{
		private static readonly Dictionary<string, CredentialEntry> credentials = new Dictionary<string, CredentialEntry>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Raised when the data source settings changed.
		/// </summary>
		public static event EventHandler Changed;

		private static int idleSeconds;

		#region Current data source

		public static DataSource2 CurrentDataSource
		{
			get { return ConnectionHelper.CurrentDataSource; }
			set { ConnectionHelper.CurrentDataSource = value; }
		}

		/// <summary>
		/// Id of the current data source; empty when there is none.
		/// </summary>
		public static string CurrentDataSourceID
		{
			get { return ConnectionHelper.CurrentDataSourceId; }
		}

		/// <summary>
		/// The data source the log messages are written for (its id).
		/// </summary>
		public static string DataSource
		{
			get { return ConnectionHelper.CurrentDataSourceId; }
		}

		/// <summary>
		/// Id of the data source the program uses unless a command names another.
		/// </summary>
		public static string DefaultDataStrPath
		{
			get { return ConnectionHelper.CurrentDataSourceId; }
		}

		/// <summary>
		/// The settings of the current data source.
		/// </summary>
		public static DataSourceSettings Settings
		{
			get { return ConnectionHelper.Settings; }
		}

		public static DataSourceSettings Current
		{
			get { return ConnectionHelper.Settings; }
		}

		/// <summary>
		/// Version of the data of the current data source (0 when there is no data source).
		/// </summary>
		public static int DataVersion
		{
			get
			{
				DataSource2 dataSource = CurrentDataSource;
				return dataSource == null ? 0 : dataSource.DataVersion;
			}
		}

		/// <summary>
		/// The user of the current data source: the credentials given at login, else the user of this session.
		/// </summary>
		public static CredentialEntry CurrentUser
		{
			get
			{
				string id = CurrentDataSourceID;
				CredentialEntry entry = GetCredential(id);
				return entry ?? new CredentialEntry(id, Environment.UserName, Environment.UserDomainName, new SecureString());
			}
		}

		/// <summary>
		/// The current data source is only used offline.
		/// </summary>
		public static bool IsOfflineOnly
		{
			get
			{
				DataSource2 dataSource = CurrentDataSource;
				return dataSource != null && dataSource.IsOffline;
			}
		}

		/// <summary>
		/// The current data source manages users and rights.
		/// </summary>
		public static bool IsSecurityEnabled
		{
			get
			{
				DataSource2 dataSource = CurrentDataSource;
				return dataSource != null && dataSource.IsMultiUser && dataSource.Security != null;
			}
		}

		/// <summary>
		/// Set to lock the application even when it is not locked yet.
		/// </summary>
		public static bool ForceLock { get; set; }

		public static MyAccountSettings MyAccountSettings
		{
			get { return AppConfig.UserSettings.MyAccountSettings; }
		}

		#endregion

		#region Catalogue

		/// <summary>
		/// Refreshing the entries of the current data source is turned off.
		/// </summary>
		public static bool DisableRefresh { get; set; }

		/// <summary>The user's own settings (AppConfig.UserSettings).</summary>
		public static UserSettings Preferences
		{
			get { return AppConfig.UserSettings; }
		}

		/// <summary>
		/// Name of the current data source; empty when there is none.
		/// </summary>
		public static string DisplayName
		{
			get { return CurrentDataSource == null ? string.Empty : CurrentDataSource.Name; }
		}

		public static DataSource2 Root
		{
			get { return CurrentDataSource; }
		}

		public static string Key
		{
			get { return CurrentDataSourceID; }
		}

		/// <summary>
		/// A data source is current and not disabled.
		/// </summary>
		public static bool IsEnabled
		{
			get { return CurrentDataSource != null && !CurrentDataSource.IsDisabled; }
		}

		public static DataSourceUserSettings UserSettings
		{
			get { return new DataSourceUserSettings { DataSourceID = CurrentDataSourceID, MyAccountSettings = MyAccountSettings }; }
		}

		/// <summary>
		/// The data source may be used: it is configured, not disabled and available.
		/// </summary>
		public static bool Accepts(DataSource2 dataSource)
		{
			return dataSource != null && !dataSource.IsDisabled && FindDataSource(dataSource.ID) != null && IsDataSourceAvailable(dataSource);
		}

		public static DataSource2 GetDataSourceById(Guid id)
		{
			return FindDataSource(id);
		}

		public static DataSource2 GetDataSourceByName(string name)
		{
			return AppConfig.ActionQueueSettings.DataSources.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Reads the configured data sources again from the settings file.
		/// </summary>
		public static void ReloadSources()
		{
			AppConfig.LoadSettings();
		}

		/// <summary>
		/// Writes the user's own settings (Preferences) to their file.
		/// </summary>
		public static void SavePreferences()
		{
			AppConfig.SaveSettings(false);
		}

		/// <summary>
		/// Writes the configured data sources to the settings file.
		/// </summary>
		public static void SaveSources()
		{
			AppConfig.SaveSettings(false);
		}

		/// <summary>
		/// The configured data source with this id; null when none has it.
		/// </summary>
		public static DataSource2 FindDataSource(Guid id)
		{
			return AppConfig.ActionQueueSettings.DataSources.FirstOrDefault(d => d.ID == id);
		}

		public static DataSource2 GetDataSource(Guid id)
		{
			return FindDataSource(id);
		}

		public static DataSource2 GetDataSource(string id)
		{
			Guid guid;
			if (string.IsNullOrEmpty(id) || !Guid.TryParse(id, out guid))
			{
				return null;
			}

			return FindDataSource(guid);
		}

		/// <summary>
		/// The id of a data source given by its id or by its name; empty when none matches.
		/// </summary>
		public static string ResolveDataSourceID(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			Guid guid;
			if (Guid.TryParse(value, out guid))
			{
				return guid.ToString();
			}

			DataSource2 dataSource = AppConfig.ActionQueueSettings.DataSources.FirstOrDefault(d => string.Equals(d.Name, value, StringComparison.OrdinalIgnoreCase));
			return dataSource == null ? string.Empty : dataSource.ID.ToString();
		}

		public static bool IsDataSourceAvailable(DataSource2 dataSource)
		{
			return dataSource != null && dataSource.IsAvailable();
		}

		/// <summary>
		/// A data source may be opened while the program is not closing nor asked to exit.
		/// </summary>
		public static bool CheckStartupAllowed()
		{
			return !AppConfig.ExitRequested && !ApplicationHost.IsClosing;
		}

		public static DataSourceSettings CreateDefaultSettings()
		{
			return new DataSourceSettings();
		}

		/// <summary>
		/// The settings of a data source are usable when they could be read.
		/// </summary>
		public static bool ValidateSettings(DataSourceSettings settings)
		{
			return settings != null;
		}

		#endregion

		#region Credentials kept for the session

		public static CredentialEntry GetCredential(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}

			lock (credentials)
			{
				CredentialEntry entry;
				return credentials.TryGetValue(key, out entry) ? entry : null;
			}
		}

		public static void SaveCredential(CredentialEntry entry)
		{
			if (entry == null || string.IsNullOrEmpty(entry.Key))
			{
				return;
			}

			lock (credentials)
			{
				credentials[entry.Key] = entry;
			}
		}

		public static void DeleteCredential(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}

			lock (credentials)
			{
				credentials.Remove(key);
			}
		}

		#endregion

		#region Notifications

		public static void NotifyChanged()
		{
			idleSeconds = 0;
			EventHandler handler = Changed;
			if (handler != null)
			{
				handler(CurrentDataSource, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The tick of the tick loop (TickScheduler, every second): once the data source has not changed for the idle
		/// time its settings give, the application is locked.
		/// </summary>
		public static void Tick()
		{
			idleSeconds++;
			DataSourceSettings settings = Settings;
			if (settings != null && settings.AutoLockOnIdle && settings.AutoLockTimeOut > 0 && idleSeconds >= settings.AutoLockTimeOut * 60)
			{
				ForceLock = true;
			}
		}

		public static void Refresh()
		{
			NotifyChanged();
		}

		public static void Reload()
		{
			NotifyChanged();
		}

		/// <summary>
		/// The settings of the data source were read again: tells the listeners.
		/// </summary>
		public static void RefreshDataEntrySynchronizableSettings(DataSourceSettings settings, DataSource2 dataSource)
		{
			if (settings == null || dataSource == null)
			{
				return;
			}

			ConnectionLogHelper.WriteDebugLog("Data source settings refreshed: " + dataSource.Name, DebugLevel.DataSource, false);
			NotifyChanged();
		}

		#endregion
	}
}
