using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A login attempt recorded by the server.
	/// </summary>
	[Serializable]
	public class LoginAttemptEntity
	{
	}
}
