using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The part of a user kept as XML with its account record.
	/// </summary>
	[Serializable]
	public class UserMetaDataEntity
	{
		public string FullName { get; set; }

		public string Email { get; set; }

		public string[] Groups { get; set; }

		public string[] RoleGroups { get; set; }

		public string[] Roles { get; set; }

		public string ToXmlString()
		{
			return Serializer.Serialize(this);
		}
	}
}
