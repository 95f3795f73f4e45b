namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The time zone of a remote machine (the WMI class Win32_TimeZone).
	/// </summary>
	public class RemoteTimeZone
	{
		public string Description { get; set; }
	}
}
