using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Who holds one right of an entry or a folder.
	/// </summary>
	public class ConnectionRoleSetting
	{
		public ConnectionRoleSetting()
		{
			Roles = new string[0];
		}

		public ConnectionRoleSetting(SecurityRoleRight right)
			: this()
		{
			Right = right;
		}

		public SecurityRoleRight Right { get; set; }

		public SecurityRoleOverride Override { get; set; }

		/// <summary>
		/// Users and roles (names or ids) granted the right when <see cref="Override"/> is Custom.
		/// </summary>
		public string[] Roles { get; set; }
	}
}
