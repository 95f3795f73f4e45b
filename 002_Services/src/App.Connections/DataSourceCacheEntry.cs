using System;

namespace App.Connections
{
	public class DataSourceCacheEntry
	{
		public virtual void SetValue(string key, string value)
		{
		}

		public virtual string GetSchemaVersion()
		{
			return default(string);
		}

		public virtual void ReleaseConnections()
		{
		}

		public virtual void VerifyPassword(string connectionString, SecureString password)
		{
		}

		public virtual void SaveConnections(List<Daldevel.RemoteDesktopManager.Business.Connection> connections)
		{
		}

		public virtual bool HasCachedData { get; set; }

		public virtual DateTime? GetLastSyncTime()
		{
			return default(DateTime?);
		}

		public virtual string GetConnectionData(Daldevel.RemoteDesktopManager.Business.Connection connection)
		{
			return default(string);
		}

		public virtual IEnumerable<Daldevel.RemoteDesktopManager.Business.Connection> LoadConnections(IConnectionLoadSink protector)
		{
			return default(IEnumerable<Daldevel.RemoteDesktopManager.Business.Connection>);
		}

		public virtual void DeleteConnection(Daldevel.RemoteDesktopManager.Business.Connection connection)
		{
		}

		public virtual void SetVersion(byte[] version)
		{
		}

		public virtual List<Daldevel.RemoteDesktopManager.Business.Connection> GetAllConnections()
		{
			return default(List<Daldevel.RemoteDesktopManager.Business.Connection>);
		}

		public virtual string ConnectionString { get; set; }

		public virtual void CreateDatabase()
		{
		}

		public virtual void InsertSyncRecord(DateTime syncDate)
		{
		}

		public virtual void InsertOfflineChange(Daldevel.RemoteDesktopManager.Business.Connection connection,  Daldevel.RemoteDesktopManager.OfflineAction? offlineAction, string offlineActionData)
		{
		}

		public virtual void ResetCache()
		{
		}

		public virtual string GetValue2(string key)
		{
			return default(string);
		}

		public virtual void Initialize(bool force = false)
		{
		}
	}
}
