using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Who holds one right set on the data source (root) level.
	/// </summary>
	public class DataSourceRoleSetting
	{
		public DataSourceRoleSetting()
		{
			Roles = new string[0];
		}

		public DataSourceRoleSetting(SecurityRoleDataSourceRight right)
			: this()
		{
			Right = right;
		}

		public SecurityRoleDataSourceRight Right { get; set; }

		public SecurityRoleOverride Override { get; set; }

		/// <summary>
		/// Users and roles (names or ids) granted the right when <see cref="Override"/> is Custom.
		/// </summary>
		public string[] Roles { get; set; }
	}
}
