using System;
using System.Data;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A security group (folder of entries with its own permissions) of a server data source.
	/// </summary>
	[Serializable]
	public class GroupInfoEntity
	{
		public Guid ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// Reads the group from a row of a group table (columns ID, Name, Description).
		/// </summary>
		public void FromDataRow(DataRow row)
		{
			ID = EntityRowReader.Get<Guid>(row, "ID");
			Name = EntityRowReader.Get<string>(row, "Name");
			Description = EntityRowReader.Get<string>(row, "Description");
		}

		/// <summary>
		/// The group as XML, as stored in the data column of the group's record.
		/// </summary>
		public string ToXml()
		{
			return Serializer.Serialize(this);
		}
	}
}
