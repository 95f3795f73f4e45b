using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public interface IProtocolProvider
	{
	}
}
