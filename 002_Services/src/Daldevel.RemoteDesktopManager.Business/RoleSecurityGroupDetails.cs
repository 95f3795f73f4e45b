using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Merges the groups and the folder-level denials of a user with those of his roles.
	/// A denial stays only when the user and every role bringing groups deny the operation.
	/// </summary>
	public class RoleSecurityGroupDetails
	{
		private readonly List<string> groups = new List<string>();

		public RoleSecurityGroupDetails(UserEntity user)
		{
			if (user == null)
			{
				return;
			}

			string[] userGroups = user.GetGroups();
			if (userGroups != null)
			{
				foreach (string group in userGroups)
				{
					AddGroupName(group);
				}
			}

			CustomSecurity customSecurity = user.UserSecurity.GetCustomSecurityObject();
			if (customSecurity != null)
			{
				DenyAdd = customSecurity.DenyAdd;
				DenyEdit = customSecurity.DenyEdit;
				DenyDelete = customSecurity.DenyDelete;
			}
		}

		public bool DenyAdd { get; private set; }

		public bool DenyEdit { get; private set; }

		public bool DenyDelete { get; private set; }

		/// <summary>
		/// Ids of the groups of the user and of his roles.
		/// </summary>
		public string[] Groups
		{
			get { return groups.ToArray(); }
		}

		/// <summary>
		/// Adds a group brought by a role together with the denials of that role.
		/// </summary>
		public void AddGroup(string group, bool denyAdd, bool denyEdit, bool denyDelete)
		{
			AddGroupName(group);
			DenyAdd = DenyAdd && denyAdd;
			DenyEdit = DenyEdit && denyEdit;
			DenyDelete = DenyDelete && denyDelete;
		}

		private void AddGroupName(string group)
		{
			if (string.IsNullOrEmpty(group))
			{
				return;
			}

			foreach (string existing in groups)
			{
				if (string.Equals(existing, group, StringComparison.OrdinalIgnoreCase))
				{
					return;
				}
			}

			groups.Add(group);
		}
	}
}
