using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Command line settings of an entry.
	/// </summary>
	[Serializable]
	public class CommandLineConnection
	{
		/// <summary>Run the command in the default working directory rather than the entry's own.</summary>
		public bool UseDefaultWorkingDirectory { get; set; } = true;
	}
}
