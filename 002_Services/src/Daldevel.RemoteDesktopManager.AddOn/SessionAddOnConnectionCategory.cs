namespace Daldevel.RemoteDesktopManager.AddOn
{
	/// <summary>
	/// The kind of session a session add-on opens.
	/// </summary>
	public enum SessionAddOnConnectionCategory
	{
		Remote,
		Terminal,
		Document,
		File
	}
}
