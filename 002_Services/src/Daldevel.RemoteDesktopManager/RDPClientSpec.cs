namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Remote Desktop client version an entry asks for.
	/// </summary>
	public enum RDPClientSpec
	{
		ClientSpec7,
		ClientSpec8
	}
}
