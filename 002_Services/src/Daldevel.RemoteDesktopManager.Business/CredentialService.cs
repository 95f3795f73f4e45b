using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Filters and checks used when entries provide credentials to other entries.
	/// </summary>
	public static class CredentialService
	{
		/// <summary>
		/// True when the current user can see the entry.
		/// </summary>
		public static bool IsAccessible(Connection connection)
		{
			return connection != null && ConnectionPermissions.CanView(connection);
		}

		/// <summary>
		/// True when the current user can see the entry and use it.
		/// </summary>
		public static bool IsAllowed(Connection connection)
		{
			return AccessPolicy.IsAllowed(connection);
		}

		/// <summary>
		/// Tells whether the credentials of an entry must still be asked from the user:
		/// true when no user name was prepared for it (nor for its parent, when given).
		/// </summary>
		public static bool GetCredentialDescriptorInfo(Connection connection, Connection parent)
		{
			if (connection == null)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(connection.Tools.PreparedUserName))
			{
				return false;
			}

			if (parent != null && !string.IsNullOrEmpty(parent.Tools.PreparedUserName))
			{
				return false;
			}

			return true;
		}
	}
}
