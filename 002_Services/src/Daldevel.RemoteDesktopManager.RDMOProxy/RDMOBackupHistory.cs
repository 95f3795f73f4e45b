using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// One online backup of a data source.
	/// </summary>
	[Serializable]
	public class RDMOBackupHistory
	{
	}
}
