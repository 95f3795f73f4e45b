using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Security settings of an entry: who may see it and who holds its rights.
	/// </summary>
	[Serializable]
	public class SecurityConnection
	{
		/// <summary>Who may see the entry.</summary>
		public SecurityRoleOverride ViewOverride { get; set; }

		/// <summary>Users and roles who may see the entry when <see cref="ViewOverride"/> is Custom.</summary>
		public string[] ViewRoles { get; set; } = new string[0];

		/// <summary>Who holds the other rights: one setting for all, or Custom for the per-right <see cref="Permissions"/>.</summary>
		public SecurityRoleOverride RoleOverride { get; set; }

		public ConnectionRoleSetting[] Permissions { get; set; } = new ConnectionRoleSetting[0];

		/// <summary>The setting of one right (a setting that inherits when the right is not listed).</summary>
		public ConnectionRoleSetting GetRoleSetting(SecurityRoleRight right)
		{
			if (Permissions != null)
			{
				foreach (ConnectionRoleSetting setting in Permissions)
				{
					if (setting != null && setting.Right == right)
					{
						return setting;
					}
				}
			}
			return new ConnectionRoleSetting(right);
		}
	}
}
