using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Answer to the prompt of the conversion to PuTTY/Rebex entries: the target kind.
	/// </summary>
	public class PuttyRebexPromptResult
	{
		public bool Canceled { get; set; }

		public BatchActionPuttyRebexConnectionType TargetType { get; set; }
	}
}
