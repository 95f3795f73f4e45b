namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Colour depth of a remote screen.
	/// </summary>
	public enum ScreenColor
	{
		color8bit,
		color15bit,
		color16bit,
		color24bit,
		color32bit
	}
}
