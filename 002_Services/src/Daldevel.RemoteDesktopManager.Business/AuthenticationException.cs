using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Raised when the user of a data source cannot be authenticated.
	/// </summary>
	[Serializable]
	public class AuthenticationException : Exception
	{
		public AuthenticationException()
		{
		}

		public AuthenticationException(string message)
			: base(message)
		{
		}
	}
}
