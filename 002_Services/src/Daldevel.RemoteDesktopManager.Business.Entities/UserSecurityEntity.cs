using System;
using System.Data;
using System.Xml.Serialization;
using App.Connections;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Security part of a user (or role) of a server data source: login name, rights, custom security and repositories.
	/// The custom security is kept as XML; in the database it is stored protected (encrypted with the user id).
	/// </summary>
	[Serializable]
	public class UserSecurityEntity
	{
		public UserSecurityEntity()
		{
			IsEnabled = true;
			UserType = (int)Daldevel.RemoteDesktopManager.ServerUserType.User;
		}

		public Guid ID { get; set; }

		public string Name { get; set; }

		public bool IsAdministrator { get; set; }

		public bool IsEnabled { get; set; }

		public bool CanAdd { get; set; }

		public bool CanEdit { get; set; }

		public bool CanDelete { get; set; }

		/// <summary>
		/// Custom security (XML of <see cref="Daldevel.RemoteDesktopManager.Business.CustomSecurity"/>).
		/// </summary>
		public string CustomSecurity { get; set; }

		/// <summary>
		/// Kind of record: a user or a role (<see cref="Daldevel.RemoteDesktopManager.ServerUserType"/> as a number).
		/// </summary>
		public int UserType { get; set; }

		/// <summary>
		/// Kind of login on the database server (standard, Windows, contact...).
		/// </summary>
		public Daldevel.RemoteDesktopManager.ServerUserType ServerUserType { get; set; }

		/// <summary>
		/// True when the login kind was not read from the server but guessed.
		/// </summary>
		public bool IsServerUserTypeAssumed { get; set; }

		public int? AuthenticationType { get; set; }

		public string LoginEmail { get; set; }

		/// <summary>
		/// Repositories the user can access (XML of an array of <see cref="Daldevel.RemoteDesktopManager.Business.Repository"/>).
		/// </summary>
		public string Repositories { get; set; }

		/// <summary>
		/// Whether deleting the user also deletes its database login.
		/// </summary>
		public Daldevel.RemoteDesktopManager.DefaultBoolean DeleteSQLLogin { get; set; }

		public Daldevel.RemoteDesktopManager.Business.CustomSecurity GetCustomSecurityObject()
		{
			if (!string.IsNullOrEmpty(CustomSecurity))
			{
				var security = Serializer.Deserialize<Daldevel.RemoteDesktopManager.Business.CustomSecurity>(CustomSecurity, true);
				if (security != null)
				{
					return security;
				}
			}

			return new Daldevel.RemoteDesktopManager.Business.CustomSecurity(IsAdministrator);
		}

		public string GetProtectCustomSecurity()
		{
			return ProtectCustomSecurity(ID.ToString(), CustomSecurity);
		}

		public Daldevel.RemoteDesktopManager.Business.Repository[] GetRepositories()
		{
			if (string.IsNullOrEmpty(Repositories))
			{
				return new Daldevel.RemoteDesktopManager.Business.Repository[0];
			}

			return Serializer.Deserialize<Daldevel.RemoteDesktopManager.Business.Repository[]>(Repositories, true)
				?? new Daldevel.RemoteDesktopManager.Business.Repository[0];
		}

		public void SaveRepositories(Daldevel.RemoteDesktopManager.Business.Repository[] repositories)
		{
			Repositories = ArrayUtils.IsNullOrEmpty(repositories) ? null : Serializer.Serialize(repositories);
		}

		/// <summary>
		/// Encrypts a custom security XML with the user's id, as it is stored in the database.
		/// </summary>
		public static string ProtectCustomSecurity(string userId, string customSecurity)
		{
			if (string.IsNullOrEmpty(customSecurity))
			{
				return customSecurity;
			}

			return EncryptionUtils.Encrypt(customSecurity, userId);
		}

		/// <summary>
		/// Reverses <see cref="ProtectCustomSecurity"/>; a value that is already XML is returned as it is.
		/// </summary>
		public static string UnprotectCustomSecurity(string userId, string storedValue)
		{
			if (string.IsNullOrEmpty(storedValue) || Serializer.IsXml(storedValue))
			{
				return storedValue;
			}

			try
			{
				return EncryptionUtils.Decrypt(storedValue, userId);
			}
			catch (Exception)
			{
				return null;
			}
		}

		internal UserSecurityEntity Copy()
		{
			return (UserSecurityEntity)MemberwiseClone();
		}

		public static UserSecurityEntity ToEntity(DataRow row)
		{
			Guid id = EntityRowReader.Get<Guid>(row, "ID");
			return new UserSecurityEntity
			{
				ID = id,
				Name = EntityRowReader.Get<string>(row, "Name"),
				IsAdministrator = EntityRowReader.Get<bool>(row, "IsAdministrator"),
				IsEnabled = EntityRowReader.Get<bool>(row, "IsEnabled", true),
				CanAdd = EntityRowReader.Get<bool>(row, "CanAdd"),
				CanEdit = EntityRowReader.Get<bool>(row, "CanEdit"),
				CanDelete = EntityRowReader.Get<bool>(row, "CanDelete"),
				CustomSecurity = UnprotectCustomSecurity(id.ToString(), EntityRowReader.Get<string>(row, "CustomSecurity")),
				UserType = EntityRowReader.Get<int>(row, "UserType", (int)Daldevel.RemoteDesktopManager.ServerUserType.User),
				AuthenticationType = EntityRowReader.Get<int?>(row, "AuthenticationType"),
				LoginEmail = EntityRowReader.Get<string>(row, "LoginEmail"),
				Repositories = EntityRowReader.Get<string>(row, "Repositories")
			};
		}

		public static UserSecurityEntity ToEntity(RDMORoleInfo roleInfo)
		{
			return new UserSecurityEntity
			{
				ID = roleInfo.ID,
				Name = roleInfo.Name,
				IsAdministrator = roleInfo.IsAdministrator,
				CanAdd = roleInfo.CanAdd,
				CanEdit = roleInfo.CanEdit,
				CanDelete = roleInfo.CanDelete,
				CustomSecurity = roleInfo.CustomSecurity,
				UserType = (int)Daldevel.RemoteDesktopManager.ServerUserType.UserRole
			};
		}

		public static UserSecurityEntity ToEntity(RDMOUserInfo userInfo)
		{
			return new UserSecurityEntity
			{
				ID = userInfo.ID,
				Name = userInfo.Name,
				IsAdministrator = userInfo.IsAdministrator,
				IsEnabled = userInfo.IsEnabled,
				CanAdd = userInfo.CanAdd,
				CanEdit = userInfo.CanEdit,
				CanDelete = userInfo.CanDelete,
				CustomSecurity = userInfo.CustomSecurity,
				UserType = (int)Daldevel.RemoteDesktopManager.ServerUserType.User,
				ServerUserType = userInfo.UserType
			};
		}
	}
}
