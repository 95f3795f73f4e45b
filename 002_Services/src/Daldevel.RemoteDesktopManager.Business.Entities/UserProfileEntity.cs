using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Profile part of a user of a server data source: names, company, phones and address.
	/// </summary>
	[Serializable]
	public class UserProfileEntity
	{
		public Guid ID { get; set; }

		public Guid UserID { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string CompanyName { get; set; }

		public string Phone { get; set; }

		public string Workphone { get; set; }

		public string CellPhone { get; set; }

		public string Fax { get; set; }

		public string Address { get; set; }

		public string State { get; set; }

		public string CountryCode { get; set; }

		public string CountryName { get; set; }

		public string GravatarEmail { get; set; }

		internal UserProfileEntity Copy()
		{
			return (UserProfileEntity)MemberwiseClone();
		}

		public static UserProfileEntity ToEntity(DataRow row)
		{
			Guid id = EntityRowReader.Get<Guid>(row, "ID");
			return new UserProfileEntity
			{
				ID = id,
				UserID = EntityRowReader.Get<Guid>(row, "UserID", id),
				FirstName = EntityRowReader.Get<string>(row, "FirstName"),
				LastName = EntityRowReader.Get<string>(row, "LastName"),
				CompanyName = EntityRowReader.Get<string>(row, "CompanyName"),
				Phone = EntityRowReader.Get<string>(row, "Phone"),
				Workphone = EntityRowReader.Get<string>(row, "Workphone"),
				CellPhone = EntityRowReader.Get<string>(row, "CellPhone"),
				Fax = EntityRowReader.Get<string>(row, "Fax"),
				Address = EntityRowReader.Get<string>(row, "Address"),
				State = EntityRowReader.Get<string>(row, "State"),
				CountryCode = EntityRowReader.Get<string>(row, "CountryCode"),
				CountryName = EntityRowReader.Get<string>(row, "CountryName"),
				GravatarEmail = EntityRowReader.Get<string>(row, "GravatarEmail")
			};
		}

		public static UserProfileEntity ToEntity(RDMORoleInfo roleInfo)
		{
			return new UserProfileEntity { ID = roleInfo.ID, UserID = roleInfo.ID };
		}

		public static UserProfileEntity ToEntity(RDMOUserInfo userInfo)
		{
			return new UserProfileEntity { ID = userInfo.ID, UserID = userInfo.ID };
		}
	}
}
