using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// A data source file kept on Daldevel Online Drive.
	/// </summary>
	[Serializable]
	public class RDMODriveDataSourceInfo
	{
	}
}
