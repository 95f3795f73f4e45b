using System;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	public interface ICloudDataSource
	{
	}
}
