/*
 * Queries and classifies the connection list that ConnectionHelper holds in static properties such
 * as AllConnections and ActiveConnections. It finds parents, filters by group prefix, credential
 * use or existing session, and maps ConnectionContent and ItemTypeEnum values onto cached
 * collections or handler registries. Small predicates test a connection's ConnectionType, template
 * flags and excluded type IDs. Most lookups return an empty array rather than null when there is
 * nothing to return. One static cache of virtual groups and one lazily built count filter are the
 * only state the file touches directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;

namespace App.Connections
{
  public static partial class ConnectionHelper
  {
    /// <summary>
    /// Searches only one level deep: each entry of the source array and its direct Children. The
    /// first entry with a child whose ID equals the connection's ID is returned. Private
    /// connections are looked up in AdminOverrides.AllConnections instead of AllConnections.
    /// Returns null when the source array is null or no parent is found.
    /// </summary>
    public static Connection GetParent(Connection connection)
    {
      Connection[] connectionArray = AllConnections;
      if (connection.IsPrivate)
        connectionArray = AdminOverrides.AllConnections;
      if (connectionArray == null)
        return (Connection) null;
      foreach (Connection parent in connectionArray)
      {
        foreach (Connection child in parent.Children)
        {
          if (child.ID == connection.ID)
            return parent;
        }
      }
      return (Connection) null;
    }

    /// <summary>
    /// Maps each listed ConnectionContent value to the collection cached for it. Any value without
    /// a case, such as 17, yields a new empty array rather than null.
    /// </summary>
    public static Connection[] GetConnectionsByContent(ConnectionContent content)
    {
      switch (content)
      {
        case (ConnectionContent) 0:
          return ActiveConnections;
        case (ConnectionContent) 1:
          return MatchingConnections;
        case (ConnectionContent) 2:
          return TemplateManager.LocalTemplates.GetCachedArray();
        case (ConnectionContent) 3:
          return TemplateManager.SharedTemplates.GetCachedArray();
        case (ConnectionContent) 4:
          return LocalConnections;
        case (ConnectionContent) 12:
          return SelectableConnections;
        case (ConnectionContent) 14:
          return ConnectedConnections;
        case (ConnectionContent) 5:
          return PredicateConnections;
        case (ConnectionContent) 6:
          return ArrayPredicateConnections;
        case (ConnectionContent) 7:
          return SafeConnections;
        case (ConnectionContent) 8:
          return VisibleConnections;
        case (ConnectionContent) 9:
          return SharedConnections;
        case (ConnectionContent) 11:
          return DataEntryConnections;
        case (ConnectionContent) 10:
          return EnabledConnections;
        case (ConnectionContent) 13:
          return ValidConnections;
        case (ConnectionContent) 18:
          return ConnectionsMatching;
        case (ConnectionContent) 15:
          return FilteredConnections;
        case (ConnectionContent) 16:
          return DocumentConnections;
        default:
          return new Connection[0];
      }
    }

    /// <summary>
    /// Returns an empty array when AllConnections is null or empty. An empty or null prefix returns
    /// the array AllConnections gave, unfiltered. Otherwise GroupPrefixFilter.Matches selects the
    /// entries and they are copied into a new array.
    /// </summary>
    public static Connection[] FilterByName(string groupPrefix)
    {
      ConnectionHelper.GroupPrefixFilter filter = new ConnectionHelper.GroupPrefixFilter();
      filter.groupPrefix = groupPrefix;
      Connection[] connections = AllConnections;
      if (ArrayUtils.IsNullOrEmpty((Array) connections))
        return new Connection[0];
      if (string.IsNullOrEmpty(filter.groupPrefix))
        return connections;
      return Enumerable.ToArray<Connection>(Enumerable.Where<Connection>((IEnumerable<Connection>) connections, new Func<Connection, bool>(filter.Matches)));
    }

    /// <summary>
    /// A connection counts as a user when any of four reference fields equals the credential's ID
    /// as a string: its own CredentialConnectionID, or the Tools credential, Intel AMT or Intel AMT
    /// KVM ID. For example, a connection whose main credential differs but whose
    /// Tools.CredentialConnectionID matches is still included. Only ActiveConnections are scanned.
    /// A null credential gives an empty array.
    /// </summary>
    public static Connection[] GetCredentialUsers(Connection credential)
    {
      if (credential == null)
        return new Connection[0];
      List<Connection> connectionList = new List<Connection>();
      foreach (Connection connection in ActiveConnections)
      {
        if (connection.CredentialConnectionID != credential.ID.ToString() && connection.Tools.CredentialConnectionID != credential.ID.ToString() && connection.Tools.IntelAMTCredentialConnectionID != credential.ID.ToString() && connection.Tools.IntelAMTKVMCredentialConnectionID != credential.ID.ToString())
          continue;
        connectionList.Add(connection);
      }
      return connectionList.ToArray();
    }

    /// <summary>
    /// Uses the Parent property first and falls back to a one-level scan of AllConnections.
    /// Connections of type 25 always get null.
    /// </summary>
    public static Connection GetAncestorFolder(Connection connection)
    {
      if (connection == null || connection.ConnectionType == (ConnectionType) 25)
        return (Connection) null;
      if (connection.Parent != null)
        return connection.Parent;
      Connection[] connectionArray = AllConnections;
      foreach (Connection parent in connectionArray)
      {
        // If the scan reaches the connection itself as a top-level entry before finding its
        // parent, it stops and returns null.
        if (connection.ID == parent.ID)
          return (Connection) null;
        foreach (Connection child in parent.Children)
        {
          if (child.ID == connection.ID)
            return parent;
        }
      }
      return (Connection) null;
    }

    /// <summary>
    /// Null or empty input is returned unchanged.
    /// </summary>
    public static string TrimLastSegment(string path)
    {
      if (string.IsNullOrEmpty(path))
        return path;
      // RemoveEmptyEntries drops leading, trailing and doubled separators. A path with a single
      // segment, or one made only of separators, yields fewer than two entries and returns an
      // empty string.
      string[] stringArray = path.Split(new string[1]{ StringTable.ReadString(6228) }, StringSplitOptions.RemoveEmptyEntries);
      if (stringArray.Length < 2)
        return string.Empty;
      List<string> stringList = new List<string>((IEnumerable<string>) stringArray);
      stringList.RemoveAt(stringList.Count - 1);
      // The remaining segments, without the last one, are passed to StringUtils.Concat with the
      // same separator string used for the split.
      return StringUtils.Concat((Array) stringList.ToArray(), StringTable.ReadString(6228));
    }

    /// <summary>
    /// A null target gives an empty array. Otherwise ActiveConnections is filtered by
    /// ReferenceFilter.MatchesExistingSession against the target.
    /// </summary>
    public static Connection[] GetMatchingConnections(Connection target)
    {
      ConnectionHelper.ReferenceFilter filter = new ConnectionHelper.ReferenceFilter();
      filter.target = target;
      if (filter.target == null)
        return new Connection[0];
      return Enumerable.ToArray<Connection>(Enumerable.Where<Connection>((IEnumerable<Connection>) ActiveConnections, new Func<Connection, bool>(filter.MatchesExistingSession)));
    }

    /// <summary>
    /// Does nothing for null. Otherwise passes the connection's ID and GroupMain to
    /// OpenedConnectionTracker.CloseConnectionsInGroup.
    /// </summary>
    public static void CheckDuplicateGroup(Connection connection)
    {
      if (connection == null)
        return;
      OpenedConnectionTracker.CloseConnectionsInGroup(connection.ID, connection.GroupMain);
    }

    public static string FormatDuplicateEntry(string name)
    {
      // The name fills the first placeholder of format string 6231 and the configured suffix fills
      // the second. Environment variables in the suffix are expanded on every call, so later
      // changes to the environment show up.
      return string.Format(StringTable.ReadString(6231), (object) name, (object) System.Environment.ExpandEnvironmentVariables(AppConfig.ActionQueueSettings.DuplicateEntrySuffix));
    }

    /// <summary>
    /// Copies the handler registry for each listed item type into a new array of
    /// ConnectionAccessRight. Unlisted types, for example 7, 9 or 10, give an empty array.
    /// </summary>
    public static ConnectionAccessRight[] GetItemsByType(ItemTypeEnum itemType)
    {
      switch (itemType)
      {
        case (ItemTypeEnum) 1:
          return Enumerable.ToArray<ConnectionAccessRight>((IEnumerable<ConnectionAccessRight>) ConnectionLabels.Handlers);
        case (ItemTypeEnum) 2:
          return Enumerable.ToArray<ConnectionAccessRight>((IEnumerable<ConnectionAccessRight>) ContactTypeRegistry.AllHandlers);
        case (ItemTypeEnum) 3:
          return Enumerable.ToArray<ConnectionAccessRight>((IEnumerable<ConnectionAccessRight>) CredentialResolver.Handlers);
        case (ItemTypeEnum) 4:
          return Enumerable.ToArray<ConnectionAccessRight>((IEnumerable<ConnectionAccessRight>) DocumentHandlers.Handlers);
        case (ItemTypeEnum) 5:
          return Enumerable.ToArray<ConnectionAccessRight>((IEnumerable<ConnectionAccessRight>) ConnectionTree.Handlers);
        case (ItemTypeEnum) 6:
          return Enumerable.ToArray<ConnectionAccessRight>((IEnumerable<ConnectionAccessRight>) ConnectionRegistry.ConnectionTypeDescriptors);
        case (ItemTypeEnum) 8:
          return Enumerable.ToArray<ConnectionAccessRight>((IEnumerable<ConnectionAccessRight>) ((CatalogBase<SessionToolConnectionType, SessionToolDescriptor>) AppServices.SessionTools).Handlers);
        case (ItemTypeEnum) 11:
          return Enumerable.ToArray<ConnectionAccessRight>((IEnumerable<ConnectionAccessRight>) VpnHelper.Handlers);
        default:
          return new ConnectionAccessRight[0];
      }
    }

    /// <summary>
    /// Null or empty input counts as 0. Otherwise counts the connections for which
    /// CanUseGroupActions returns true.
    /// </summary>
    public static int CountConnections(Connection[] connections)
    {
      if (ArrayUtils.IsNullOrEmpty((Array) connections))
        return 0;
      Connection[] source = connections;
      // The delegate is created on the first call and kept in the static hostFilter field, so
      // later calls reuse it.
      if (hostFilter == null)
        hostFilter = new Func<Connection, bool>(CanUseGroupActions);
      return Enumerable.Count<Connection>((IEnumerable<Connection>) source, hostFilter);
    }

    /// <summary>
    /// Returns null when the item is null or not a Connection. GetConnectionId below follows the
    /// same rule.
    /// </summary>
    public static string GetGroupName(object item)
    {
      Connection connection = item as Connection;
      if (connection == null)
        return (string) null;
      return connection.GroupMain;
    }

    /// <summary>
    /// Collects the distinct non-empty GroupTab values of AllConnections in the order they are
    /// first seen. The duplicate check uses List.IndexOf, so it compares with ordinal,
    /// case-sensitive string equality and rescans the list for each connection.
    /// </summary>
    public static string[] GetGroupTabs()
    {
      List<string> stringList = new List<string>();
      Connection[] connectionArray = AllConnections;
      foreach (Connection connection in connectionArray)
      {
        if (string.IsNullOrEmpty(connection.GroupTab))
          continue;
        if (stringList.IndexOf(connection.GroupTab) < 0)
          stringList.Add(connection.GroupTab);
      }
      return stringList.ToArray();
    }

    public static string GetConnectionId(object item)
    {
      Connection connection = item as Connection;
      if (connection == null)
        return (string) null;
      return connection.ID.ToString();
    }

    /// <summary>
    /// Prompts only when the connection exists and has OpenCommentPrompt set; otherwise it returns
    /// null with cancelled false. A null reply from the dialog sets cancelled to true only if a
    /// comment is required. Otherwise the reply, which may be null, is returned with cancelled
    /// false.
    /// </summary>
    public static string GetOpenCommentPrompt(Connection connection, out bool cancelled)
    {
      cancelled = false;
      if (connection != null && connection.Events.OpenCommentPrompt)
      {
        string str = AppServices.Dialogs.PromptOpenComment(connection);
        if (str == null && connection.Events.OpenCommentIsRequired)
        {
          cancelled = true;
          return (string) null;
        }
        return str;
      }
      return (string) null;
    }

    public static string GetCommentPlaceholder(Connection connection, out bool cancelled)
    {
      bool flag = false;
      string str = (string) null;
      cancelled = flag;
      return str;
    }

    public static Connection[] ToConnectionArray(IEnumerable<Connection> connections)
    {
      return ExpandConnectionGroups(connections);
    }

    /// <summary>
    /// Looks up groupName in connectionCache3 first. On a miss, it builds a virtual group with
    /// CreateVirtualGroup and stores it under the same name before returning it.
    /// </summary>
    public static Connection GetOrCreateConnection(string groupName)
    {
      Connection connection1 = GetCachedConnection(connectionCache3, groupName);
      if (connection1 != null)
        return connection1;
      Connection connection2 = CreateVirtualGroup(groupName);
      CacheConnectionReference(connectionCache3, groupName, connection2);
      return connection2;
    }

    /// <summary>
    /// Same pattern as the IsType…Template methods below. Null gives false. When excludeShared is
    /// true, a connection with SharedTemplate set gives false before the type is compared; here the
    /// type checked is 29.
    /// </summary>
    public static bool IsSessionTemplate(Connection connection, bool excludeShared)
    {
      if (connection == null)
        return false;
      if (excludeShared && connection.SharedTemplate)
        return false;
      return connection.ConnectionType == (ConnectionType) 29;
    }

    /// <summary>
    /// Content 0 accepts every non-null connection. Content 1 defers to IsSupportedConnection, and
    /// 2 and 3 read the template flags. The other listed values each require one ConnectionType
    /// code, for example 4 requires 26 and 6 requires 25. Any unlisted value gives false.
    /// </summary>
    public static bool MatchesContentType(Connection connection, ConnectionContent content)
    {
      if (connection == null)
        return false;
      if (content == (ConnectionContent) 0)
        return true;
      switch (content)
      {
        case (ConnectionContent) 5:
          return connection.ConnectionType == (ConnectionType) 20;
        case (ConnectionContent) 1:
          return IsSupportedConnection(connection, true);
        case (ConnectionContent) 2:
          return connection.LocalTemplate;
        case (ConnectionContent) 3:
          return connection.SharedTemplate;
        case (ConnectionContent) 4:
          return connection.ConnectionType == (ConnectionType) 26;
        case (ConnectionContent) 6:
          return connection.ConnectionType == (ConnectionType) 25;
        case (ConnectionContent) 7:
          return connection.ConnectionType == (ConnectionType) 30;
        case (ConnectionContent) 8:
          return connection.ConnectionType == (ConnectionType) 29;
        case (ConnectionContent) 9:
          return connection.ConnectionType == (ConnectionType) 31;
        case (ConnectionContent) 11:
          return connection.ConnectionType == (ConnectionType) 32;
        default:
          return false;
      }
    }

    public static bool IsType31Template(Connection connection, bool excludeShared)
    {
      if (connection == null)
        return false;
      if (excludeShared && connection.SharedTemplate)
        return false;
      return connection.ConnectionType == (ConnectionType) 31;
    }

    public static bool IsType26Template(Connection connection, bool excludeShared)
    {
      if (connection == null)
        return false;
      if (excludeShared && connection.SharedTemplate)
        return false;
      return connection.ConnectionType == (ConnectionType) 26;
    }

    public static bool IsType32Template(Connection connection, bool excludeShared)
    {
      if (connection == null)
        return false;
      if (excludeShared && connection.SharedTemplate)
        return false;
      return connection.ConnectionType == (ConnectionType) 32;
    }

    public static bool IsType45Template(Connection connection, bool excludeShared)
    {
      if (connection == null)
        return false;
      if (excludeShared && connection.SharedTemplate)
        return false;
      return connection.ConnectionType == (ConnectionType) 45;
    }

    /// <summary>
    /// Checks the ActionQueueSettings exclusion list first, then AppSettings.Settings, but only
    /// when that object is not null.
    /// </summary>
    public static bool IsExcluded(string typeId)
    {
      if (AppConfig.ActionQueueSettings.IsTypeExcluded(typeId))
        return true;
      if (AppSettings.Settings != null && AppSettings.Settings.IsTypeExcluded(typeId))
        return true;
      return false;
    }

    /// <summary>
    /// Same two exclusion lists as the string overload, but a handler that is not enabled is also
    /// treated as excluded.
    /// </summary>
    public static bool IsExcluded(ConnectionAccessRight item)
    {
      if (AppConfig.ActionQueueSettings.IsTypeExcluded(item.TypeID) || !item.IsEnabled)
        return true;
      if (AppSettings.Settings != null && AppSettings.Settings.IsTypeExcluded(item.TypeID))
        return true;
      return false;
    }

    public static bool IsType25Template(Connection connection, bool excludeShared)
    {
      if (connection == null)
        return false;
      if (excludeShared && connection.SharedTemplate)
        return false;
      return connection.ConnectionType == (ConnectionType) 25;
    }

    public static bool IsType61Template(Connection connection, bool excludeShared)
    {
      if (connection == null)
        return false;
      if (excludeShared && connection.SharedTemplate)
        return false;
      return connection.ConnectionType == (ConnectionType) 61;
    }

    /// <summary>
    /// Returns true when Putty is null or its Port is 0. It also returns true for the pairs SubMode
    /// 2 or 3 with port 22, and SubMode 1 with port 23. For example, SubMode 2 with port 22 gives
    /// true, while SubMode 2 with port 2222 gives false.
    /// </summary>
    public static bool HasInvalidPuttyPort(Connection connection)
    {
      if (connection.Putty != null && (connection.Putty.Port != 0 && (connection.SubMode != 0 || connection.Putty.Port != 0) && ((connection.SubMode != 2 || connection.Putty.Port != 22) && ((connection.SubMode != 3 || connection.Putty.Port != 22) && (connection.SubMode != 1 || connection.Putty.Port != 23)))))
        return false;
      return true;
    }

    public static bool IsType30Template(Connection connection, bool excludeShared)
    {
      if (connection == null)
        return false;
      if (excludeShared && connection.SharedTemplate)
        return false;
      return connection.ConnectionType == (ConnectionType) 30;
    }
  }
}
