using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The folder tree of the entries: the folder types, the folder entries above an entry, and the variable
	/// descriptors of the entries an entry is linked to.
	/// </summary>
	public static class ConnectionTree
	{
		#region Constants

		/// <summary>Separator of the levels of a folder path.</summary>
		public const char PathSeparator = '\\';

		#endregion

		#region Fields

		private static readonly List<GroupTypeInfo> groupTypes = new List<GroupTypeInfo>();
		private static readonly List<ConnectionTypeDescriptor> linkDescriptors = new List<ConnectionTypeDescriptor>();

		#endregion

		#region Constructors

		static ConnectionTree()
		{
			foreach (GroupConnectionType groupType in Enum.GetValues(typeof(GroupConnectionType)))
			{
				groupTypes.Add(new GroupTypeInfo(groupType, string.Empty, groupType.ToString()));
			}

			// The entries an entry's variables may be read from, with the prefix of their variables
			// ($CRED_USERNAME$, $VPN_NAME$...): the same prefixes as the variable expander writes.
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.Credential, StringTable.ReadString(33275), "Credential"));
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.Vpn, StringTable.ReadString(33292), "VPN"));
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.Web, StringTable.ReadString(33301), "Web"));
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.Gateway, StringTable.ReadString(33318), "Gateway"));
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.JumpHost, StringTable.ReadString(33335), "Jump host"));
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.Contact, StringTable.ReadString(33350), "Contact"));
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.Inventory, StringTable.ReadString(33355), "Inventory"));
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.PreConnection, StringTable.ReadString(33368), "Pre-connection"));
			linkDescriptors.Add(new ConnectionTypeDescriptor(VariableMode.Session, StringTable.ReadString(33379), "Session"));
		}

		#endregion

		#region Folder types

		/// <summary>The folder types.</summary>
		public static GroupTypeInfo[] ConnectionTypeDescriptors
		{
			get { return groupTypes.ToArray(); }
		}

		/// <summary>Same list as <see cref="ConnectionTypeDescriptors"/>.</summary>
		public static GroupTypeInfo[] Entries
		{
			get { return ConnectionTypeDescriptors; }
		}

		/// <summary>Same list as <see cref="ConnectionTypeDescriptors"/>.</summary>
		public static GroupTypeInfo[] Handlers
		{
			get { return ConnectionTypeDescriptors; }
		}

		/// <summary>The descriptors whose variables may be read from an entry: the folder types (no prefix) and the linked entries.</summary>
		public static ConnectionTypeDescriptor[] TypeDescriptors
		{
			get
			{
				List<ConnectionTypeDescriptor> result = new List<ConnectionTypeDescriptor>(groupTypes);
				result.AddRange(linkDescriptors);
				return result.ToArray();
			}
		}

		/// <summary>Key of a folder type (the type name followed by the sub type).</summary>
		public static string GetConnectionTypeLabel(GroupConnectionType groupType, string subType)
		{
			return SubTypeContactHandler.BuildTypeId(groupType, subType);
		}

		#endregion

		#region Folders

		/// <summary>The folder type of a type value and sub type; null when there is none.</summary>
		public static ConnectionTypeDescriptor GetDescriptor(GroupConnectionType groupType, string subType)
		{
			foreach (GroupTypeInfo info in groupTypes)
			{
				if (Equals(info.TypeValue, groupType) && string.Equals(info.SubType, subType ?? string.Empty, StringComparison.OrdinalIgnoreCase))
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>The name of a folder entry: the last level of its path.</summary>
		public static string GetName(Connection connection)
		{
			string[] names = GetGroupNames(connection.GroupMain);
			return names.Length == 0 ? connection.Name : names[names.Length - 1];
		}

		/// <summary>The path of a folder entry.</summary>
		public static string GetConnectionString(Connection connection)
		{
			return GetGroupPath(connection.GroupMain);
		}

		/// <summary>What is shown for a folder entry: its name, and its path when it stands below the root.</summary>
		public static string GetDisplayText(Connection connection)
		{
			string path = GetConnectionString(connection);
			string name = GetName(connection);
			return path == name ? name : string.Format("{0} ({1})", name, path);
		}

		public static string GetDetails(Connection connection)
		{
			return connection.Description;
		}

		/// <summary>The password of the folder's credentials.</summary>
		public static string GetPassword(Connection connection)
		{
			return ConnectionLabels.GetPassword(connection, false);
		}

		/// <summary>The entries in a folder (and, when asked, in its sub folders), without the folder entry itself unless asked.</summary>
		public static Connection[] GetChildConnections(Connection connection, bool recursive, bool includeSelf)
		{
			List<Connection> result = new List<Connection>(FindConnections(connection.GroupMain, recursive));
			if (!includeSelf)
			{
				result.Remove(connection);
			}
			return result.ToArray();
		}

		/// <summary>The levels of a folder path, from the root down.</summary>
		public static string[] GetGroupNames(string group)
		{
			return (group ?? string.Empty).Split(new[] { PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>A folder path without empty levels.</summary>
		public static string GetGroupPath(string name)
		{
			return string.Join(PathSeparator.ToString(), GetGroupNames(name));
		}

		/// <summary>A folder entry has this path.</summary>
		public static bool IsGroupName(string group)
		{
			return FindFolder(ConnectionHelper.AllConnections ?? new Connection[0], GetGroupPath(group)) != null;
		}

		/// <summary>Renames a folder entry: the last level of its path.</summary>
		public static void SetName(Connection connection, string value)
		{
			string parent = GetParentPath(connection.GroupMain);
			connection.Name = value;
			SetPath(connection, parent.Length == 0 ? value : parent + PathSeparator + value);
		}

		public static void SetPath(Connection connection, string path)
		{
			connection.Group = GetGroupPath(path);
			connection.GroupMain = null;
		}

		/// <summary>The entry stands in the folder or below it.</summary>
		public static bool IsValidForGroup(Connection connection, string group)
		{
			string path = GetGroupPath(group);
			foreach (string own in connection.Groups)
			{
				string ownPath = GetGroupPath(own);
				if (path.Length == 0 || string.Equals(ownPath, path, StringComparison.OrdinalIgnoreCase) || ownPath.StartsWith(path + PathSeparator, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		public static void SetDescription(Connection connection, string description)
		{
			connection.Description = description;
		}

		/// <summary>Puts the entry in the folders given (an entry may stand in several folders).</summary>
		public static void AssignGroups(Connection connection, string[] groups)
		{
			connection.Group = string.Join(Connection.GroupSeparator.ToString(), groups ?? new string[0]);
			connection.GroupMain = null;
		}

		/// <summary>The paths of the folders right below a folder.</summary>
		public static string[] GetGroupsOf(string group)
		{
			string path = GetGroupPath(group);
			List<string> result = new List<string>();
			foreach (Connection connection in ConnectionHelper.AllConnections ?? new Connection[0])
			{
				if (connection != null && connection.ConnectionType == ConnectionType.Group && string.Equals(GetParentPath(connection.GroupMain), path, StringComparison.OrdinalIgnoreCase))
				{
					result.Add(GetGroupPath(connection.GroupMain));
				}
			}
			return result.ToArray();
		}

		/// <summary>The entries standing in a folder (or below it when recursive); with includeAll, the sub connections too.</summary>
		public static Connection[] FindConnections(string group, bool recursive, bool includeAll = false)
		{
			string path = GetGroupPath(group);
			List<Connection> result = new List<Connection>();
			foreach (Connection connection in ConnectionHelper.AllConnections ?? new Connection[0])
			{
				if (connection == null)
				{
					continue;
				}
				string ownPath = GetGroupPath(connection.GroupMain);
				if (string.Equals(ownPath, path, StringComparison.OrdinalIgnoreCase) || (recursive && IsValidForGroup(connection, path)))
				{
					result.Add(connection);
					if (includeAll)
					{
						result.AddRange(connection.Children);
					}
				}
			}
			return result.ToArray();
		}

		#endregion

		#region Hierarchy

		/// <summary>The folder entries of a folder path, from the root down to the folder itself (the levels with no folder entry are left out).</summary>
		public static Connection[] GetConnectionsByGroup(string groupName)
		{
			List<Connection> result = new List<Connection>();
			if (string.IsNullOrEmpty(groupName))
			{
				return result.ToArray();
			}

			Connection[] connections = ConnectionHelper.AllConnections ?? new Connection[0];
			foreach (string path in GetPathLevels(groupName))
			{
				Connection folder = FindFolder(connections, path);
				if (folder != null)
				{
					result.Add(folder);
				}
			}
			return result.ToArray();
		}

		/// <summary>The folder entries above an entry, from the root down (a folder entry ends with itself).</summary>
		/// <param name="connection">The entry.</param>
		/// <param name="includeParentEntry">For a sub connection, end with the entry holding it.</param>
		/// <param name="includeVirtualFolders">Keep the folders made up on the fly.</param>
		public static Connection[] GetHierarchy(Connection connection, bool includeParentEntry, bool includeVirtualFolders)
		{
			if (connection == null)
			{
				return new Connection[0];
			}

			if (connection.IsChild)
			{
				List<Connection> parentChain = new List<Connection>(GetHierarchy(connection.Parent, includeParentEntry, includeVirtualFolders));
				if (includeParentEntry && !parentChain.Contains(connection.Parent))
				{
					parentChain.Add(connection.Parent);
				}
				return parentChain.ToArray();
			}

			List<Connection> result = new List<Connection>();
			foreach (Connection folder in GetConnectionsByGroup(connection.GroupMain))
			{
				if (!includeVirtualFolders && folder.GroupDetails.IsVirtual)
				{
					continue;
				}
				result.Add(folder);
			}
			return result.ToArray();
		}

		/// <summary>The folder entries above an entry, from the root down, ending with the entry itself when asked.</summary>
		public static Connection[] GetParentChain(Connection connection, bool includeSelf)
		{
			if (connection == null)
			{
				return new Connection[0];
			}

			List<Connection> chain = new List<Connection>(GetHierarchy(connection, true, false));
			chain.Remove(connection);
			if (includeSelf)
			{
				chain.Add(connection);
			}
			return chain.ToArray();
		}

		#endregion

		#region Changes

		/// <summary>Marks the entry as changed now by the current user.</summary>
		public static void MarkAsModified(Connection connection)
		{
			if (connection == null)
			{
				return;
			}
			connection.UpdateDateTime = DateTime.Now;
			connection.UpdatedBy = SecurityContext.WindowsUserName;
		}

		/// <summary>Puts the changes of an entry copy into the entry the tree holds (same id and folder).</summary>
		public static void UpdateConnection(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			connection.Refresh();
			Connection cached = FindCached(connection);
			if (cached == null || ReferenceEquals(cached, connection))
			{
				return;
			}

			cached.ClearTextPassword = connection.ClearTextPassword;
			cached.OldPassword = connection.OldPassword;
			cached.MetaInformation.PasswordHistory = connection.MetaInformation.PasswordHistory;
			cached.UpdateDateTime = connection.UpdateDateTime;
			cached.UpdatedBy = connection.UpdatedBy;
		}

		/// <summary>Takes a folder out of the folders of an entry standing in several folders.</summary>
		public static void RemoveFromGroup(Connection connection, string groupName)
		{
			if (connection == null || string.IsNullOrEmpty(groupName))
			{
				return;
			}

			string[] groups = connection.Groups;
			if (groups.Length < 2)
			{
				return;
			}

			List<string> remaining = new List<string>();
			foreach (string group in groups)
			{
				if (!string.Equals(group, groupName, StringComparison.OrdinalIgnoreCase))
				{
					remaining.Add(group);
				}
			}
			connection.Group = string.Join(Connection.GroupSeparator.ToString(), remaining.ToArray());
			connection.GroupMain = null;
		}

		/// <summary>Readies entries to be written for an import elsewhere: the clear text password shown stands for an empty stored password,
		/// and the run-time clear text is not carried along.</summary>
		/// <param name="connections">The entries to ready.</param>
		/// <param name="allConnections">All the entries written together.</param>
		public static void PreparePasswordImport(Connection[] connections, Connection[] allConnections)
		{
			if (connections == null)
			{
				return;
			}

			foreach (Connection connection in connections)
			{
				if (connection == null)
				{
					continue;
				}

				if (string.IsNullOrEmpty(connection.HostPassword) && !string.IsNullOrEmpty(connection.ClearTextPassword) && string.IsNullOrEmpty(connection.CredentialConnectionID))
				{
					connection.HostPassword = connection.ClearTextPassword;
				}
				connection.ClearTextPassword = string.Empty;

				PreparePasswordImport(connection.Children, allConnections);
			}
		}

		#endregion

		#region Private methods

		private static IEnumerable<string> GetPathLevels(string groupName)
		{
			string[] parts = groupName.Split(new[] { PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
			string path = string.Empty;
			foreach (string part in parts)
			{
				path = path.Length == 0 ? part : path + PathSeparator + part;
				yield return path;
			}
		}

		private static string GetParentPath(string group)
		{
			string path = GetGroupPath(group);
			int last = path.LastIndexOf(PathSeparator);
			return last < 0 ? string.Empty : path.Substring(0, last);
		}

		private static Connection FindFolder(Connection[] connections, string path)
		{
			foreach (Connection connection in connections)
			{
				if (connection != null && connection.ConnectionType == ConnectionType.Group && string.Equals(connection.GroupMain, path, StringComparison.OrdinalIgnoreCase))
				{
					return connection;
				}
			}
			return null;
		}

		private static Connection FindCached(Connection connection)
		{
			foreach (Connection cached in ConnectionHelper.AllConnections ?? new Connection[0])
			{
				if (cached != null && cached.ID == connection.ID && string.Equals(cached.GroupMain, connection.GroupMain, StringComparison.OrdinalIgnoreCase))
				{
					return cached;
				}
			}
			return null;
		}

		#endregion
	}
}
