using System;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Offline capabilities of a data source. The values are flags: a mode holds every lower mode
	/// (ReadWrite holds ReadOnly), and Enabled holds every capability, so that a mode can be
	/// masked with <c>&amp;</c> and compared with <c>&gt;</c> (more permissive is greater).
	/// </summary>
	[Flags]
	public enum OfflineMode
	{
		None = 0,
		NoChange = None,
		ReadOnly = 1,
		ReadWrite = ReadOnly | 2,
		NoSession = 4,
		OfflineData = 8,
		Enabled = ReadWrite | NoSession | OfflineData
	}
}
