namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Engine of an embedded VNC session.
	/// </summary>
	public enum VNCEmbeddedType
	{
		Integrated
	}
}
