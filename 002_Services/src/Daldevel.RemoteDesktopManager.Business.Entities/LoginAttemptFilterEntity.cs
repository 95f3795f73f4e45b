using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Filter of the server's login attempts.
	/// </summary>
	[Serializable]
	public class LoginAttemptFilterEntity
	{
	}
}
