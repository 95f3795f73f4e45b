using System;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Snapshot of the rights of the logged user, kept with the offline cache so that the same rights
	/// apply when the data source is used offline.
	/// </summary>
	public class SecurityInfo
	{
		public SecurityInfo()
		{
			GroupInfos = new string[0];
			SecurityValues = new string[0];
			Repositories = new Repository[0];
		}

		public SecurityInfo(Guid? userInfoId, bool canAdd, bool canDelete, bool canEdit, bool isAdministrator, CustomSecurity customSecurity,
			string[] groupInfos, DataTable groupInfosTable, string[] securityValues, string offlineHash, string offlineUser, Repository[] repositories)
		{
			UserInfoID = userInfoId;
			CanAdd = canAdd;
			CanDelete = canDelete;
			CanEdit = canEdit;
			IsAdministrator = isAdministrator;
			CustomSecurity = customSecurity;
			GroupInfos = groupInfos ?? new string[0];
			GroupInfosTable = groupInfosTable;
			SecurityValues = securityValues ?? new string[0];
			OfflineHash = offlineHash;
			OfflineUser = offlineUser;
			Repositories = repositories ?? new Repository[0];
		}

		public Guid? UserInfoID { get; set; }

		public bool CanAdd { get; set; }

		public bool CanDelete { get; set; }

		public bool CanEdit { get; set; }

		public bool IsAdministrator { get; set; }

		public CustomSecurity CustomSecurity { get; set; }

		/// <summary>
		/// Ids of the security groups of the user.
		/// </summary>
		public string[] GroupInfos { get; set; }

		/// <summary>
		/// The table of the security groups.
		/// </summary>
		public DataTable GroupInfosTable { get; set; }

		/// <summary>
		/// Security settings of the data source.
		/// </summary>
		public string[] SecurityValues { get; set; }

		/// <summary>
		/// Hash of the offline password.
		/// </summary>
		public string OfflineHash { get; set; }

		public string OfflineUser { get; set; }

		public Repository[] Repositories { get; set; }

		/// <summary>
		/// Entry overrides of the user (serialized).
		/// </summary>
		public string UserOverrideString { get; set; }
	}
}
