using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An auth token of Password Manager Pro, given to a user on one workstation (kept in the user's settings).
	/// </summary>
	[Serializable]
	public class PMProToken
	{
		public string Token { get; set; } = string.Empty;

		public string UserName { get; set; } = string.Empty;

		public string Workstation { get; set; } = string.Empty;
	}
}
