using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One former password of an entry.
	/// </summary>
	[Serializable]
	public class ConnectionPasswordHistory
	{
		public string Password { get; set; } = string.Empty;

		public string ModifiedBy { get; set; } = string.Empty;

		public DateTime ModifiedDateTime { get; set; }

		/// <summary>The password the entry had before its history was kept.</summary>
		public bool IsInitial { get; set; }
	}
}
