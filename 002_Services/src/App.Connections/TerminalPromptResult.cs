using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Answer to the prompt of the conversion to Daldevel Terminal entries: the target protocol.
	/// </summary>
	public class TerminalPromptResult
	{
		public bool Canceled { get; set; }

		public BatchActionDaldevelTerminalConnectionType TargetType { get; set; }
	}
}
