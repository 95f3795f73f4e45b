using System;
using System.Data.SQLite;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	public class GroupConnectionTypeHandler : ConnectionTypeBase<GroupConnectionType, ConnectionTypeDescriptor>, IConnectionTypeHandler, CatalogBase<GroupConnectionType, ConnectionTypeDescriptor>, IConnectionTypeMarker, INamed
	{
		public GroupConnectionTypeHandler()
		{
		}

		public override ConnectionAccessRight[] Types
		{
			get { return ConnectionTree.Handlers; }
		}
		
		public override String DisplayName
		{
			get { return StringTable.ReadString(43201); }
		}
		
		public override ConnectionTypeDescriptor GetDescriptor(GroupConnectionType connectionType, string name)
		{
			return ConnectionTree.GetDescriptor(connectionType, name);
		}
		
		public override string GetName(Connection connection)
		{
			return ConnectionTree.GetName(connection);
		}
		
		public override String GetConnectionString(Connection connection, bool expand = true)
		{
			return ConnectionTree.GetConnectionString(connection);
		}
		
		public override String GetDisplayText(Connection connection, bool expand = true)
		{
			return ConnectionTree.GetDisplayText(connection);
		}
		
		public override String GetDetails(Connection connection, bool expand = true)
		{
			return ConnectionTree.GetDetails(connection);
		}
		
		public override String GetPassword(Connection connection)
		{
			return ConnectionTree.GetPassword(connection);
		}
		
		public Connection[] GetChildConnections(Connection connection, bool recursive)
		{
			return ConnectionTree.GetChildConnections(connection, recursive, false);
		}
		
		public String[] GetGroupNames(string group)
		{
			return ConnectionTree.GetGroupNames(group);
		}
		
		public string GetGroupPath(string name)
		{
			return ConnectionTree.GetGroupPath(name);
		}
		
		public String GetValue(GroupConnectionType connectionType, string name)
		{
			return ConnectionTree.GetConnectionTypeLabel(connectionType, name);
		}
		
		public bool IsGroupName(string group)
		{
			return ConnectionTree.IsGroupName(group);
		}
		
		public override void SetName(Connection connection, string value)
		{
			ConnectionTree.SetName(connection, value);
		}
		
		public override void SetPath(Connection connection, string path)
		{
			ConnectionTree.SetPath(connection, path);
		}
		
		public override bool IsValidForGroup(Connection connection, string group)
		{
			return ConnectionTree.IsValidForGroup(connection, group);
        }
		
		public override void SetDescription(Connection connection, string description)
		{
			ConnectionTree.SetDescription(connection, description);
		}
		
		public override void SetTitle(Connection connection, string value)
		{
			ConnectionTree.SetName(connection, value);
		}
		
		public void AssignGroups(Connection connection, string[] groups)
		{
			ConnectionTree.AssignGroups(connection, groups);
		}
		
		public string[] GetGroupsOf(string group)
		{
			return ConnectionTree.GetGroupsOf(group);
		}
		
		public Connection[] FindConnections(string group, bool recursive, bool includeAll = false)
		{
			return ConnectionTree.FindConnections(group, recursive, includeAll);
		}

	}
}
