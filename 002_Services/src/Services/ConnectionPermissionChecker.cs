using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Every member only forwards to ConnectionPermissions and returns its result unchanged; this
	/// class holds no state of its own.
	/// </summary>
	public class ConnectionPermissionChecker : IConnectionRights, INamed
	{
		#region Constructors

		public ConnectionPermissionChecker()
		{
		}

		#endregion

		#region Properties

        public string Name { get { return StringTable.ReadString(589598); } }

		#endregion

		#region Public Methods

		public bool HasAccess(Connection connection)
		{
			return ConnectionPermissions.CanManageConnection(connection);
		}

		/// <summary>
		/// This changes no permission; it returns whatever ConnectionPermissions.CanExecute
		/// reports.
		/// </summary>
		public bool SetAccess(Connection connection, bool value)
		{
			return ConnectionPermissions.CanExecute(connection, value);
		}

		public bool HasAccessForUser(Connection connection, bool value)
		{
			return ConnectionPermissions.CanRename(connection, value);
		}

		public string JoinNames(string[] names)
		{
			return ConnectionPermissions.FormatRoleList(names);
		}

		public RightLevel GetRightLevel(Connection connection, SecurityRoleRight right)
		{
			return ConnectionPermissions.GetAccessOverride(connection, right);
		}

		#endregion

	}
}
