using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// How entries are copied.
	/// </summary>
	[Serializable]
	public class CloneOptions
	{
		/// <summary>Give the copies new ids.</summary>
		public bool ChangeID { get; set; }

		public bool IncludeSubConnections { get; set; } = true;

		public bool IncludePasswordHistory { get; set; } = true;

		/// <summary>Forget the folder a copy stood in (it gets the first folder of the entry).</summary>
		public bool ResetGroupName { get; set; }

		/// <summary>Replace the variables of the copies by their values.</summary>
		public bool ResolveVariables { get; set; }
	}
}
