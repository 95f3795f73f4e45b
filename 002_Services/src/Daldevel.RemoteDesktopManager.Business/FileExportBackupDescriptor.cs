using System;
using System.Globalization;
using System.IO;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Backups written as files (the serialized entries) in the backup folder of the application, one folder per data source.
	/// </summary>
	public class FileExportBackupDescriptor : BackupDescriptor
	{
		private const string Extension = ".rdmbackup";

		public override BackupConnectionType BackupConnectionType
		{
			get { return BackupConnectionType.FileExport; }
		}

		public override bool IsAvailable
		{
			get { return true; }
		}

		public override bool EnableOfflineBackup
		{
			get { return true; }
		}

		/// <summary>
		/// Folder of the backups.
		/// </summary>
		public virtual string BackupFolder
		{
			get { return Path.Combine(AppPaths.ApplicationFolder, "Backups"); }
		}

		protected virtual string FileExtension
		{
			get { return Extension; }
		}

		public override string CurrentBackupFilePath
		{
			get
			{
				DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
				if (dataSource == null)
				{
					return string.Empty;
				}

				string folder = GetDataSourceFolder(dataSource);
				if (!Directory.Exists(folder))
				{
					return string.Empty;
				}

				string[] files = Directory.GetFiles(folder, "*" + FileExtension);
				if (files.Length == 0)
				{
					return string.Empty;
				}

				Array.Sort(files, StringComparer.Ordinal);
				return files[files.Length - 1];
			}
		}

		public override bool CheckBackupLocation()
		{
			try
			{
				if (!Directory.Exists(BackupFolder))
				{
					Directory.CreateDirectory(BackupFolder);
				}

				return true;
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				return false;
			}
		}

		public override bool BackupDataSource(DataSource2 dataSource, string connections, int entryCount, int itemCount, bool manualBackup)
		{
			if (dataSource == null || string.IsNullOrEmpty(connections))
			{
				return false;
			}

			try
			{
				string folder = GetDataSourceFolder(dataSource);
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}

				string fileName = DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + (manualBackup ? "-manual" : string.Empty) + FileExtension;
				File.WriteAllText(Path.Combine(folder, fileName), Format(dataSource, connections));
				return true;
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				return false;
			}
		}

		public override Connection[] ImportBackup(string path, string password)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}

			try
			{
				return Serializer.Deserialize<Connection[]>(File.ReadAllText(path), false);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				return null;
			}
		}

		/// <summary>
		/// The content of a backup file made of the serialized entries.
		/// </summary>
		protected virtual string Format(DataSource2 dataSource, string connections)
		{
			return connections;
		}

		protected string GetDataSourceFolder(DataSource2 dataSource)
		{
			return Path.Combine(BackupFolder, AppPaths.SanitizeFileName(dataSource.ToString()) + "_" + dataSource.ID.ToString("N"));
		}
	}
}
