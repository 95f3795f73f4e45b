using System;

namespace App.Connections
{
	public class DataSource2
	{
		public virtual DataSourceSettings GetDataSourceSettings()
		{
			return default(DataSourceSettings);
		}

		public virtual bool IsConnectionStringChanged()
		{
			return default(bool);
		}

		public virtual bool IsSessionCacheStale()
		{
			return default(bool);
		}

		public virtual bool? RemoveConnection( Connection connection )
		{
			return default(bool?);
		}

		public virtual void SetSecurityToken( string token )
		{
		}

		public virtual bool DeleteConnections( Connection[] connections )
		{
			return default(bool);
		}

		public virtual bool SupportsSchemaDump()
		{
			return default(bool);
		}

		public virtual bool Upgrade( bool silent, IUpgradeLogger logger = null )
		{
			return default(bool);
		}

		protected virtual ConnectionDataSourceBase CreateLogger()
		{
			return default(ConnectionDataSourceBase);
		}

		public virtual bool IsLogged { get; set; }

		public virtual bool IsUpgradeRequired { get; set; }

		public virtual bool SupportOfflineMode { get; set; }

		public virtual void CopySettingsTo( DataSource2 serv )
		{
		}

		public virtual bool DeleteConnection( Connection connection )
		{
			return default(bool);
		}

		public virtual Connection[] GetConnections()
		{
			return default(Connection[]);
		}

		public virtual DataSourceUsage DataSourceUsage { get; set; }

		public virtual string Description { get; set; }

		public virtual ImageResource ImageLarge { get; set; }

		public virtual ImageResource ImageSmall { get; set; }

		public virtual bool IsAdvancedDataSource { get; set; }

		public virtual bool IsExpired { get; set; }

		public virtual bool IsServerBackupSupported { get; set; }

		public virtual bool SupportDataSourceInfoHtml { get; set; }

		public virtual bool SupportIntelligentCaching { get; set; }

		public virtual bool SupportLogOff { get; set; }

		public virtual bool SupportPingOnline { get; set; }

		public virtual bool SupportRemoteCommandsThroughDataSource { get; set; }

		public virtual string TypeName { get; set; }

		public virtual bool UserCancelled { get; set; }

		public virtual void CopyDataSource(DataSource2 targetDataSource)
		{
		}

		public virtual bool DeleteConnection(Connection connection)
		{
			return default(bool);
		}

		public virtual bool AllowLock { get; set; }

		public virtual bool DeleteConnectionById(int id)
		{
			return default(bool);
		}

		public virtual void ClearSavedPassword()
		{
		}

		public virtual void Dispose()
		{
		}

		public virtual void ExecuteRemoteCommandBatch(RemoteCommandBatch input)
		{
		}

		public virtual DataSourceSettingHistoryEntity[] GetSettingHistory()
		{
			return default(DataSourceSettingHistoryEntity[]);
		}

		public virtual string GetConnectionData(int connectionID)
		{
			return default(string);
		}

		public virtual DataSourceSettings LoadDataSourceSettings()
		{
			return default(DataSourceSettings);
		}

		public virtual string BuildVersionSummary()
		{
			return default(string);
		}

		public virtual Connection[] GetSecureGroupConnections()
		{
			return default(Connection[]);
		}

		public virtual bool IsCacheOutdated()
		{
			return default(bool);
		}

		public virtual bool IsIntelligentCacheOutdated()
		{
			return default(bool);
		}

		public virtual void LockIfAllowed()
		{
		}

		public virtual ImageResource DashboardImageLarge { get; set; }

		public virtual void Logoff(bool resetCredentials = true)
		{
		}

		public virtual void ReloadAccountInfo()
		{
		}

		public virtual bool PingServer()
		{
			return default(bool);
		}

		public virtual void ClearServerInfoCache()
		{
		}

		public virtual void ClearCredentials()
		{
		}

		public virtual int DatabaseVersion { get; set; }

		public virtual bool? SaveConnection(Connection connection)
		{
			return default(bool?);
		}

		public virtual void SaveConnectionOverride(string data)
		{
		}

		public virtual bool SaveConnections(Connection[] connections)
		{
			return default(bool);
		}

		public virtual void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
		{
		}

		public virtual DataSourceCategory DataSourceCategory { get; set; }

		public virtual bool TryAutoLogin()
		{
			return default(bool);
		}

		public virtual DataSourceCategoryDetail DataSourceCategoryDetail { get; set; }

		public virtual bool IsTwoFactorVerified()
		{
			return default(bool);
		}

		public virtual bool Upgrade(bool silent, IUpgradeLogger logger = null)
		{
			return default(bool);
		}

		public virtual DataSourceType DataSourceType { get; set; }

		protected virtual AttachmentDataSourceBase CreateAttachment()
		{
			return default(AttachmentDataSourceBase);
		}

		protected virtual CommandBuilder CreateSharedStore()
		{
			return default(CommandBuilder);
		}

		protected virtual DataSourceBase2 CreateLog()
		{
			return default(DataSourceBase2);
		}

		protected virtual ConnectionDataSourceBase CreateSecurity()
		{
			return default(ConnectionDataSourceBase);
		}

		protected virtual RepositoryBase CreateSessionInfo()
		{
			return default(RepositoryBase);
		}

		public virtual void SaveDataSourceSettings(DataSourceSettings settings)
		{
		}

		public virtual void SetEnabledFeatures(List<string> features)
		{
		}

		public virtual bool SupportsConnectionSave()
		{
			return default(bool);
		}

		public virtual bool ShouldPromptForSave(bool isOnline, IUpgradeLogger logger = null)
		{
			return default(bool);
		}

		protected virtual CommandBuilder CreateRuntimeInfo()
		{
			return default(CommandBuilder);
		}

		public virtual void CopyTo(DataSource2 dataSource)
		{
		}

		public virtual Connection[] AssignNewIds(Connection[] connections)
		{
			return default(Connection[]);
		}

		public virtual DataSource2 CreatePrivateVaultDataSource()
		{
			return default(DataSource2);
		}

		public virtual bool DeleteConnection(Connection con)
		{
			return default(bool);
		}

		public virtual Connection[] LoadConnections()
		{
			return default(Connection[]);
		}

		public virtual List<string> GetEnabledFeatures()
		{
			return default(List<string>);
		}

		public virtual bool IsConnectionCacheStale()
		{
			return default(bool);
		}

		public virtual bool IsSessionVersionStale()
		{
			return default(bool);
		}

		public virtual void ResetLogin()
		{
		}

		public virtual bool? SaveConnection(Connection con)
		{
			return default(bool?);
		}

		public virtual void SaveOverrideData(string innerXml)
		{
		}

		public virtual string DBID { get; set; }

		public virtual bool SaveConnections(Connection[] cons)
		{
			return default(bool);
		}
	}
}
