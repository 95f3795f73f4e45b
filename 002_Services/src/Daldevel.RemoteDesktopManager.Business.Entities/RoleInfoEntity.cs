using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A role (a set of rights given to its members) as the server web API carries it (see <see cref="RDMORoleInfo"/>).
	/// </summary>
	[Serializable]
	public class RoleInfoEntity
	{
		public Guid ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public bool IsAdministrator { get; set; }

		public bool CanAdd { get; set; }

		public bool CanEdit { get; set; }

		public bool CanDelete { get; set; }

		public string CustomSecurity { get; set; }

		/// <summary>
		/// Ids of the security groups the role gives access to.
		/// </summary>
		public Guid[] GroupInfos { get; set; }
	}
}
