using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public class RDMODriveDataSourceInfo
	{
	}
}
