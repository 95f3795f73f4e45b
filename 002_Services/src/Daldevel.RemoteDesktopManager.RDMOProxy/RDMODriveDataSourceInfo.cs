using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A data source file kept on Daldevel Online Drive.
	/// </summary>
	[Serializable]
	public class RDMODriveDataSourceInfo
	{
		public Guid ID { get; set; }

		public string Name { get; set; }

		public string FileName { get; set; }

		public DateTime ModifiedDate { get; set; }
	}
}
