using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Jump host settings of an entry.
	/// </summary>
	[Serializable]
	public class JumpConnection
	{
		public JumpType JumpType { get; set; }

		/// <summary>Id of the entry used as jump host.</summary>
		public Guid ConnectionID { get; set; }
	}
}
