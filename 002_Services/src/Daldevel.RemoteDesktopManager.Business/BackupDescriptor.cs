using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A kind of backup of the entries of a data source (ConnectionEvents picks the one the current data source uses).
	/// This base backs up nothing.
	/// </summary>
	public abstract class BackupDescriptor
	{
		public abstract BackupConnectionType BackupConnectionType { get; }

		/// <summary>
		/// The backup can be made on this machine.
		/// </summary>
		public virtual bool IsAvailable
		{
			get { return false; }
		}

		public virtual bool EnableBackup
		{
			get { return IsAvailable; }
		}

		/// <summary>
		/// Backups are also made while the data source is offline.
		/// </summary>
		public virtual bool EnableOfflineBackup
		{
			get { return false; }
		}

		/// <summary>
		/// Backups are made on a schedule (they can't be imported back then).
		/// </summary>
		public virtual bool EnablePeriodicBackup
		{
			get { return false; }
		}

		/// <summary>
		/// Where the last backup of the current data source is.
		/// </summary>
		public virtual string CurrentBackupFilePath
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Checks (and prepares) the place backups go to.
		/// </summary>
		public virtual bool CheckBackupLocation()
		{
			return IsAvailable;
		}

		/// <summary>
		/// Backs up the serialized entries of a data source; true when the backup was made.
		/// </summary>
		public virtual bool BackupDataSource(DataSource2 dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
		{
			return false;
		}

		/// <summary>
		/// Reads back the entries of a backup; null when it can't be read.
		/// </summary>
		public virtual Connection[] ImportBackup(string path, string password)
		{
			return null;
		}
	}
}
