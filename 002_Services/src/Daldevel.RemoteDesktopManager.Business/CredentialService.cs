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

		/// <summary>
		/// True when the entry holds credentials of its own: every type but the documents, attachments, links and
		/// other entries that only point somewhere.
		/// </summary>
		public static bool IsCredentialsSupported(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Document:
				case ConnectionType.Attachment:
				case ConnectionType.Shortcut:
				case ConnectionType.Favorite:
				case ConnectionType.Link:
				case ConnectionType.DataReport:
				case ConnectionType.Settings:
				case ConnectionType.TemporaryConnectionRepresentative:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// True when the entry may take its credentials from a credential entry (a credential entry or a contact cannot).
		/// </summary>
		public static bool IsCredentialRepositorySupported(Connection connection)
		{
			return IsCredentialsSupported(connection) && connection.ConnectionType != ConnectionType.Credential && connection.ConnectionType != ConnectionType.Contact;
		}

		/// <summary>
		/// True when a session tool can run on the entry with the credentials it takes: none, or the entry's own.
		/// </summary>
		public static bool IsCredentialSourceSupported(Connection connection, ToolCredentialSource? credentialSource)
		{
			return credentialSource == ToolCredentialSource.None || IsCredentialsSupported(connection);
		}
	}
}
