using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Checks that the folders of an entry let the current user add, change or delete it.
	/// </summary>
	public static class ConnectionValidator
	{
		/// <summary>An entry may be added: the folders it goes in let the user in.</summary>
		public static AccessResult ValidateAdd(Connection connection)
		{
			return ValidateEntry(connection, SaveMode.Create);
		}

		/// <summary>An entry may be changed: the folders it stands in let the user in.</summary>
		public static AccessResult ValidateEdit(Connection connection)
		{
			return ValidateEntry(connection, SaveMode.Edit);
		}

		/// <summary>An entry may be deleted: the folders it stands in let the user in.</summary>
		public static AccessResult ValidateDelete(Connection connection)
		{
			return ValidateEntry(connection, SaveMode.Delete);
		}

		/// <summary>Entries may be added to a folder.</summary>
		public static AccessResult ValidateCanAdd(string groupName)
		{
			return ValidateGroup(groupName, SaveMode.Create);
		}

		/// <summary>A folder may be deleted.</summary>
		public static AccessResult ValidateCanDelete(string groupName)
		{
			return ValidateGroup(groupName, SaveMode.Delete);
		}

		/// <summary>A folder may be changed.</summary>
		public static AccessResult ValidateCanEditFolder(string groupName)
		{
			return ValidateGroup(groupName, SaveMode.Edit);
		}

		private static AccessResult ValidateEntry(Connection connection, SaveMode saveMode)
		{
			if (connection == null)
			{
				return new AccessResult(saveMode, AccessResult.ValidationError.SecurityPrevent);
			}

			Connection root = connection;
			while (root.IsChild)
			{
				root = root.Parent;
			}

			foreach (string group in root.Groups)
			{
				AccessResult result = ValidateGroup(group, saveMode);
				if (!result.Result)
				{
					return result;
				}
			}
			return new AccessResult(saveMode);
		}

		/// <summary>Each folder entry of the path with a security group must hold the user in that group.</summary>
		private static AccessResult ValidateGroup(string groupName, SaveMode saveMode)
		{
			if (string.IsNullOrEmpty(groupName) || SecurityContext.IsAdministrator)
			{
				return new AccessResult(saveMode);
			}

			foreach (Connection folder in ConnectionTree.GetConnectionsByGroup(groupName))
			{
				if (folder.SecurityGroup != Guid.Empty && !SecurityContext.IsInGroup(folder.SecurityGroup))
				{
					return new AccessResult(saveMode, AccessResult.ValidationError.SecurityDeny);
				}
			}
			return new AccessResult(saveMode);
		}
	}
}
