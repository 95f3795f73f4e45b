using System;

namespace App.Connections
{
	public class ConnectionDataSourceBase
	{
		public virtual bool SupportsConnectionOverrides { get; set; }

		public virtual bool IsPrivateVaultFileBased { get; set; }

		public virtual string LoginUserName { get; set; }

		public virtual bool AllowSharing { get; set; }

		public virtual bool IsOwner { get; set; }

		public virtual bool IsOfflineCapable { get; set; }

		public virtual bool UpdatePassword(string oldPassword, string newPassword)
		{
			return default(bool);
		}

		public virtual bool ChangeSecurityProvider(IConnectionSerializer serializer, ConnectionSecurity security, Daldevel.RemoteDesktopManager.Business.Connection[] connections)
		{
			return default(bool);
		}

		public virtual bool DeleteGroup(System.Guid groupId)
		{
			return default(bool);
		}

		public virtual bool DeleteUser(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity user)
		{
			return default(bool);
		}

		public virtual string GetOverridesHash()
		{
			return default(string);
		}

		public virtual System.Data.DataTable GetGroupsForUser(System.Guid userId)
		{
			return default(System.Data.DataTable);
		}

		public virtual System.Data.DataTable GetGroups()
		{
			return default(System.Data.DataTable);
		}

		public virtual Daldevel.RemoteDesktopManager.Business.Entities.UserEntity GetCurrentUser()
		{
			return default(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity);
		}

		public virtual Daldevel.RemoteDesktopManager.Business.Entities.UserEntity GetUser(System.Guid userId)
		{
			return default(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity);
		}

		public virtual System.Guid[] GetUserGroupIds(System.Guid userId)
		{
			return default(System.Guid[]);
		}

		public virtual bool IsEditable { get; set; }

		public virtual Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[] GetUsers()
		{
			return default(Daldevel.RemoteDesktopManager.Business.Entities.UserEntity[]);
		}

		public virtual Daldevel.RemoteDesktopManager.SaveDataRowResult SaveGroup(ConnectionInfo2 group)
		{
			return default(Daldevel.RemoteDesktopManager.SaveDataRowResult);
		}

		public virtual void SaveSettings()
		{
		}

		public virtual void SetConnectionOverrides(string connectionOverrides)
		{
		}

		public virtual Daldevel.RemoteDesktopManager.ServerUserType[] GetServerUserTypes()
		{
			return default(Daldevel.RemoteDesktopManager.ServerUserType[]);
		}

		public virtual bool ValidateOfflinePassword(Daldevel.RemoteDesktopManager.Business.SecurityInfo securityInfo)
		{
			return default(bool);
		}

		public virtual bool ValidateUserName(string userName, bool isNew, bool showMessage)
		{
			return default(bool);
		}

		public virtual bool SupportsGroups { get; set; }

		public virtual bool SupportsUsers { get; set; }

		public virtual bool IsCurrentUserOwner { get; set; }

		public virtual bool SupportsSecurityProviders { get; set; }

		public virtual bool IsUserLimitReached { get; set; }
	}
}
