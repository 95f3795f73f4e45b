using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum AuthentificationLevel
	{
		Level0,
		Level1,
		Level2
	}
}
