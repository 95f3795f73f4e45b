namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// When a macro or script tool runs.
	/// </summary>
	public enum ExecuteMacroScriptMode
	{
		PreConnection
	}
}
