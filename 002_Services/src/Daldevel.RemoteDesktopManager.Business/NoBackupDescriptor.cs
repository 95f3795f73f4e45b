namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// No backup.
	/// </summary>
	public class NoBackupDescriptor : BackupDescriptor
	{
		public override BackupConnectionType BackupConnectionType
		{
			get { return BackupConnectionType.None; }
		}
	}
}
