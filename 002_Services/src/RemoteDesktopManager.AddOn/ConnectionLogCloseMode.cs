namespace RemoteDesktopManager.AddOn
{
	/// <summary>
	/// What the connection log records when an opened session ends.
	/// </summary>
	public enum ConnectionLogCloseMode
	{
		/// <summary>The end of the session is not logged.</summary>
		None = 0,

		/// <summary>The end of the session is logged as the session going off line.</summary>
		SwitchOffLine = 1
	}
}
