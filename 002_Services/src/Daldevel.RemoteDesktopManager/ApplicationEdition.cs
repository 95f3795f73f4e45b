namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The editions of the program.
	/// </summary>
	public enum ApplicationEdition
	{
		Free,
		Enterprise
	}
}
