using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Data source settings held by the settings entry (the root of the data source): the data version,
	/// the credentials given to every entry, and the rights set on the data source level.
	/// </summary>
	[Serializable]
	public class RootConnection
	{
		public RootConnection()
		{
			Permissions = new DataSourceRoleSetting[0];
		}

		/// <summary>
		/// Last entry upgrade rule applied to the data source.
		/// </summary>
		public int DataVersion { get; set; }

		public string UserName { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// Rights set on the data source level.
		/// </summary>
		public DataSourceRoleSetting[] Permissions { get; set; }

		/// <summary>
		/// The setting of one right (a setting that inherits when the right is not listed).
		/// </summary>
		public DataSourceRoleSetting GetRoleSetting(SecurityRoleDataSourceRight right)
		{
			if (Permissions != null)
			{
				foreach (DataSourceRoleSetting setting in Permissions)
				{
					if (setting != null && setting.Right == right)
					{
						return setting;
					}
				}
			}

			return new DataSourceRoleSetting(right);
		}
	}
}
