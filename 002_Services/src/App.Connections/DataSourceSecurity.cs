using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// Read access to the users, roles, groups and repositories of a secured data source.
	/// </summary>
	public interface DataSourceSecurity
	{
		/// <summary>
		/// The security groups (columns ID, Description, Name).
		/// </summary>
		DataTable GetCurrentUserTable();

		RepositoryEntity[] LoadRepositories(bool includeDefault);

		RoleEntity[] GetRoles();

		UserEntity[] GetUsers(bool useCache);
	}
}
