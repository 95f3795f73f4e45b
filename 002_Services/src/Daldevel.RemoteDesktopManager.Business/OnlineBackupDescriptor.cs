using System.Globalization;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Backups kept by the online backup service of Remote Desktop Manager Online (CloudAccount), under the
	/// online backup name of the data source.
	/// </summary>
	public class OnlineBackupDescriptor : BackupDescriptor
	{
		public override BackupConnectionType BackupConnectionType
		{
			get { return BackupConnectionType.Online; }
		}

		/// <summary>
		/// The online backup subscription is current.
		/// </summary>
		public override bool IsAvailable
		{
			get { return !CloudAccount.IsOnlineBackupExpired; }
		}

		public override bool EnablePeriodicBackup
		{
			get { return false; }
		}

		public override string CurrentBackupFilePath
		{
			get
			{
				DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
				return dataSource == null ? string.Empty : dataSource.OnlineBackupDataSourceName ?? string.Empty;
			}
		}

		public override bool CheckBackupLocation()
		{
			DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
			return IsAvailable && dataSource != null && !string.IsNullOrEmpty(dataSource.OnlineBackupDataSourceName);
		}

		public override bool BackupDataSource(DataSource2 dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
		{
			if (dataSource == null || string.IsNullOrEmpty(connections))
			{
				return false;
			}

			return CloudAccount.SaveBackup(dataSource, connections, entryCount, itemCount, manualBackup) == RDMOSaveBackupResult.Saved;
		}

		/// <summary>
		/// Restores the backup whose history ID is given as path.
		/// </summary>
		public override Connection[] ImportBackup(string path, string password)
		{
			DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
			int id;
			if (dataSource == null || !int.TryParse(path, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
			{
				return null;
			}

			return CloudAccount.RestoreBackup(dataSource.OnlineBackupDataSourceName, id);
		}
	}
}
