using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A repository (a separate set of entries) of a server data source.
	/// </summary>
	[Serializable]
	public class RepositoryEntity
	{
		public Guid ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public DateTime CreationDate { get; set; }

		public DateTime ModifiedDate { get; set; }

		public string ModifiedLoggedUserName { get; set; }

		public string ModifiedUserName { get; set; }

		public static RepositoryEntity ToEntity(DataRow row)
		{
			return new RepositoryEntity
			{
				ID = EntityRowReader.Get<Guid>(row, "ID"),
				Name = EntityRowReader.Get<string>(row, "Name"),
				Description = EntityRowReader.Get<string>(row, "Description"),
				CreationDate = EntityRowReader.Get<DateTime>(row, "CreationDate"),
				ModifiedDate = EntityRowReader.Get<DateTime>(row, "ModifiedDate"),
				ModifiedLoggedUserName = EntityRowReader.Get<string>(row, "ModifiedLoggedUserName"),
				ModifiedUserName = EntityRowReader.Get<string>(row, "ModifiedUserName")
			};
		}

		public override string ToString()
		{
			return Name ?? string.Empty;
		}
	}
}
