namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Gives the value of a variable for an entry.
	/// </summary>
	/// <param name="connection">The entry the variable is read from (null for a global variable).</param>
	/// <param name="mode">Which entry the variable is read from (the entry itself, its parent, its credential...).</param>
	/// <param name="beforeCredentials">The credentials of the entry are not resolved yet.</param>
	/// <param name="beforeConnection">The entry is not opened yet.</param>
	public delegate string VariableResolver(Connection connection, VariableMode mode, bool beforeCredentials, bool beforeConnection);
}
