namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Kind of a session tool entry.
	/// </summary>
	public enum SessionToolConnectionType
	{
		Ping,
		ComputerManagement = 1,
		EventViewer = 2,
		Services = 3,
		Processes = 4,
		TraceRoute = 5,
		Registry = 6,
		Shares = 7,
		PortScan = 8,
		RemoteAssistance = 9,
		ScheduledTasks = 10,
		InstalledPrograms = 11,
		Inventory = 12,
		WakeOnLan = 13,
		MacroScript = 14
	}
}
