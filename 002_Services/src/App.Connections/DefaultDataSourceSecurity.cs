using System.Data;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// The security of the data source currently loaded, as seen by the current user.
	/// </summary>
	public class DefaultDataSourceSecurity : DataSourceSecurity
	{
		public DataTable GetCurrentUserTable()
		{
			return SecurityContext.GetCurrentUserTable();
		}

		public RepositoryEntity[] LoadRepositories(bool includeDefault)
		{
			ConnectionDataSourceBase security = SecurityContext.CurrentUserSecurity;
			if (security == null)
			{
				return new RepositoryEntity[0];
			}

			return security.LoadRepositories(includeDefault) ?? new RepositoryEntity[0];
		}

		public RoleEntity[] GetRoles()
		{
			return SecurityContext.GetRoles();
		}

		public UserEntity[] GetUsers(bool useCache)
		{
			return SecurityContext.GetUsers(useCache);
		}
	}
}
