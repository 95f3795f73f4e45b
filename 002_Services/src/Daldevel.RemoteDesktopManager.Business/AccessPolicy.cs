using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Decides whether the current user may open an entry.
	/// </summary>
	public static class AccessPolicy
	{
		/// <summary>
		/// True when the entry is visible to the current user and the user holds its "execute" right.
		/// </summary>
		public static bool IsAllowed(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (!ConnectionPermissions.CanView(connection))
			{
				return false;
			}

			return ConnectionPermissions.CanExecute(connection, true);
		}
	}
}
