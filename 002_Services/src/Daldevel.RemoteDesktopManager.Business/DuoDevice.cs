namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A device enrolled with Duo for a user, as listed by the server.
	/// </summary>
	public class DuoDevice
	{
		public string DeviceID { get; set; }

		public string DisplayName { get; set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(DisplayName) ? DeviceID : DisplayName;
		}
	}
}
