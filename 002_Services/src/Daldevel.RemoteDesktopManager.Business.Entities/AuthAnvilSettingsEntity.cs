using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// AuthAnvil two-factor settings kept by the server.
	/// </summary>
	[Serializable]
	public class AuthAnvilSettingsEntity
	{
	}
}
