using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Account part of a user (or role) of a server data source: display name, e-mail, owner and template flags, and the user's entry overrides.
	/// </summary>
	[Serializable]
	public class UserAccountEntity
	{
		public UserAccountEntity()
		{
			IsChangePasswordAllowed = true;
		}

		public Guid ID { get; set; }

		public string FullName { get; set; }

		public string Email { get; set; }

		public bool IsTemplate { get; set; }

		public bool IsOwner { get; set; }

		public bool IsChangePasswordAllowed { get; set; }

		public string ConnectionOverrides { get; set; }

		/// <summary>
		/// Password given when the user is created on the server; never loaded back.
		/// </summary>
		public string Password { get; set; }

		internal UserAccountEntity Copy()
		{
			return (UserAccountEntity)MemberwiseClone();
		}

		public static UserAccountEntity ToEntity(DataRow row)
		{
			return new UserAccountEntity
			{
				ID = EntityRowReader.Get<Guid>(row, "ID"),
				FullName = EntityRowReader.Get<string>(row, "FullName"),
				Email = EntityRowReader.Get<string>(row, "Email"),
				IsTemplate = EntityRowReader.Get<bool>(row, "IsTemplate"),
				IsOwner = EntityRowReader.Get<bool>(row, "IsOwner"),
				IsChangePasswordAllowed = EntityRowReader.Get<bool>(row, "IsChangePasswordAllowed", true),
				ConnectionOverrides = EntityRowReader.Get<string>(row, "ConnectionOverrides")
			};
		}

		public static UserAccountEntity ToEntity(RDMORoleInfo roleInfo)
		{
			return new UserAccountEntity
			{
				ID = roleInfo.ID,
				FullName = roleInfo.Description
			};
		}

		public static UserAccountEntity ToEntity(RDMOUserInfo userInfo)
		{
			return new UserAccountEntity
			{
				ID = userInfo.ID,
				FullName = userInfo.FullName,
				Email = userInfo.Email,
				IsOwner = userInfo.IsOwner,
				ConnectionOverrides = userInfo.ConnectionOverrides
			};
		}
	}
}
