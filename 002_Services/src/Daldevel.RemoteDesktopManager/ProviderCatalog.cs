using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ProviderCatalog
	{
		Providers
	}
}
