namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// A yes/no setting that may also defer to the default or to the parent.
	/// </summary>
	public enum DefaultBoolean
	{
		Default,
		True,
		False,
		Inherit
	}
}
