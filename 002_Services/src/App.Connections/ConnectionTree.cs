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
