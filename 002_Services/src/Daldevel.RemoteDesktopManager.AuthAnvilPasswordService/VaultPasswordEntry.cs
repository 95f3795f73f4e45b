using System;

namespace Daldevel.RemoteDesktopManager.AuthAnvilPasswordService
{
	public class VaultPasswordEntry
	{
	}
}
