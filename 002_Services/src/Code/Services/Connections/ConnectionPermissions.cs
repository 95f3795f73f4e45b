/*
 * Decides what the current user may do with connections in the current data source. Most of the
 * Can checks go through HasRight. HasRight grants everything to administrators and returns a
 * caller-supplied default when the data source has no security. Otherwise it resolves the
 * connection's own role override and walks the hierarchy when that override defers. CanView and
 * FilterVisibleConnections use the separate view override instead, and GetAccessOverride repeats
 * the hierarchy walk to report which item decides. HasDataSourceRight reads data-source-wide
 * rights from the root of the current connection, while IsUserInRoles and FormatRoleList match and
 * display role lists.
 */
using System;
using System.Linq;

namespace App.Connections
{
    /// <summary>
    /// Helpful functions about security (real Security and not GUI Security)
    /// </summary>
    internal static class ConnectionPermissions
    {
        /// <summary>
        /// Security counts as enabled only inside a data source whose security settings allow
        /// managing current groups; with no current data source, every check below treats the data
        /// source as unsecured.
        /// </summary>
        public static bool IsSecurityEnabled
        {
            get
            {
                if (AppSettings.CurrentDataSource == null) //We are not in a datasource... return false
                    return false;

                return AppSettings.CurrentDataSource.Security.CanManageCurrentGroups; //Return the security settings for this datasource
            }
        }

        public static bool CanConnect(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            // Unlike HasRight, a null connection is refused outright here, while an unsecured data
            // source allows it; on a secured one the add-connection right is checked, with true as
            // the fallback when no override anywhere in the hierarchy decides.
            if (connection == null)
                return false;

            // If we are not on a secure datasource
            if (!IsSecurityEnabled)
                return true;

            return HasRight(connection, Daldevel.RemoteDesktopManager.SecurityRoleRight.AddConnection, true);
        }

        public static bool CanConnectByName(string name)
        {
            // If the cache lookup yields null for this name, CanConnect turns that into false.
            var o = ConnectionHelper.GetCachedConnection(name, false);
            return CanConnect(o);
        }

        // Is the current user allows to export credential file of that connection ?
        public static bool CanEdit(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            // Same pattern as CanConnect: null is refused, an unsecured data source allows, and
            // otherwise the edit-connection right decides with true as the fallback.
            if (connection == null)
                return false;

            // If we are not on a secure datasource
            if (!IsSecurityEnabled)
                return true;

            return HasRight(connection, Daldevel.RemoteDesktopManager.SecurityRoleRight.EditConnection, true);
        }

        public static bool CanEditByName(string name)
        {
            var o = ConnectionHelper.GetCachedConnection(name, false);
            return CanEdit(o);
        }

        public static bool CanDelete(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            // Same pattern again, checking the delete-connection right.
            if (connection == null)
                return false;

            // If we are not on a secure datasource
            if (!IsSecurityEnabled)
                return true;

            return HasRight(connection, Daldevel.RemoteDesktopManager.SecurityRoleRight.DeleteConnection, true);
        }

        public static bool CanDeleteByName(string name)
        {
            var o = ConnectionHelper.GetCachedConnection(name, false);
            return CanDelete(o);
        }

        public static bool CanManageConnection(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            // There is no null or security-off guard here; HasRight itself returns true for
            // administrators and the fallback true when security is off or the connection is null.
            return HasRight(connection, Daldevel.RemoteDesktopManager.SecurityRoleRight.DeleteCredential, true);
        }

        public static bool CanExecute(Daldevel.RemoteDesktopManager.Business.Connection connection, bool defaultValue)
        {
            // The caller chooses the result for the unsecured, null-connection and
            // undecided-hierarchy cases through defaultValue.
            return HasRight(connection, Daldevel.RemoteDesktopManager.SecurityRoleRight.Execute, defaultValue);
        }


        public static bool CanView(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
                return false;

            // If we are not on a secure datasource
            if (!IsSecurityEnabled)
                return true;

            // Only the connection's own view override is consulted and no parent items are walked;
            // override values other than the three listed, such as None, fall through to allowing
            // the view.
            switch (connection.Security.ViewOverride)
            {
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAll:
                    return true;
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.Custom:
                    // Custom view access depends on the user, data source name or custom roles
                    // matching an entry of the view role list.
                    return IsUserInRoles(connection.Security.ViewRoles, SecurityContext.UserInfoIdText, SecurityContext.CurrentDataSourceName);
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.DenyAll:
                    // DenyAll still lets administrators see the item.
                    return SecurityContext.IsAdministrator;
            }

            return true;
        }

        public static bool CanShare(Daldevel.RemoteDesktopManager.Business.Connection connection, bool defaultValue)
        {
            // Like CanExecute, these three leave the outcome to the caller's defaultValue whenever
            // HasRight cannot decide.
            return HasRight(connection, Daldevel.RemoteDesktopManager.SecurityRoleRight.AddConnection, defaultValue);
        }

        public static bool CanCopy(Daldevel.RemoteDesktopManager.Business.Connection connection, bool defaultValue)
        {
            return HasRight(connection, Daldevel.RemoteDesktopManager.SecurityRoleRight.AddCredential, defaultValue);
        }

        public static bool CanRename(Daldevel.RemoteDesktopManager.Business.Connection connection, bool defaultValue)
        {
            return HasRight(connection, Daldevel.RemoteDesktopManager.SecurityRoleRight.CopyToClipboardCredential, defaultValue);
        }

        public static Daldevel.RemoteDesktopManager.Business.Connection[] FilterVisibleConnections(Daldevel.RemoteDesktopManager.Business.Connection[] connections) //Only view is throw out
        {
            // Returns the input unchanged, even when it is null, if groups cannot be managed or
            // the user is an administrator, so nothing is hidden in those cases.
            if (!SecurityContext.CanManageCurrentGroups || SecurityContext.IsAdministrator)
                return connections;

            // A null or empty array past the early return becomes a fresh empty array.
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(connections))
                return new Daldevel.RemoteDesktopManager.Business.Connection[0];

            var lstConnections = connections.ToList();

            // The first pass enumerates the original array, so pruning the list copy cannot
            // disturb the loop; each group the user cannot view is handed to
            // RemoveGroupConnections, which prunes the list copy.
            foreach (var connection in connections)
            {
                if (connection.ConnectionType != Daldevel.RemoteDesktopManager.ConnectionType.Group)// Not a folder
                    continue;

                // Validate sub folder lists
                if (connection.Security.ViewOverride == Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAll || CanView(connection))
                    continue;

                ConnectionHelper.RemoveGroupConnections(connection, lstConnections, false);
            }

            // The second pass runs backward so RemoveAt at index i does not shift entries still to
            // be visited; groups are kept and any other item failing CanView is dropped. Example:
            // for [g, a, b] with b hidden, i=2 removes b, then a and g stay.
            for (int i = lstConnections.Count - 1; i > -1; i--)
            {
                var c = lstConnections.ToArray()[i];

                if (c.ConnectionType == Daldevel.RemoteDesktopManager.ConnectionType.Group)
                    continue;

                if (CanView(c))
                    continue;

                lstConnections.RemoveAt(i);
            }

            return lstConnections.ToArray();
        }

        public static string FormatRoleList(string[] roles)
        {
            // Null or empty input shows the None label rather than an empty string.
            if (Daldevel.Utils.ArrayUtils.IsNullOrEmpty(roles))
                return Labels.lblNone;

            // Works on a copy so the caller's array is left intact; each entry keeps only the text
            // before the table separator, and the pieces are joined with a second table string.
            string[] cStringArray = roles.ToArray();
            for (int i = 0; i < roles.Count(); i++)
                cStringArray[i] = cStringArray[i].Split(new[] { StringTable.ReadString(582927) }, StringSplitOptions.None)[0];

            return Daldevel.Utils.StringUtils.Concat(cStringArray, StringTable.ReadString(56572));
        }

        public static RightLevel GetAccessOverride(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.SecurityRoleRight right)
        {
            // Reports where a right's effective override comes from rather than whether it is
            // granted. An empty name means the connection's own setting decides, and an item name
            // means that item in the hierarchy does. RightLevel.None means nothing restricts the
            // right or security is off.
            if (!IsSecurityEnabled)
                return RightLevel.None;

            if (connection == null)
                return RightLevel.None;

            var securityRoleInfo = GetRoleSetting(connection, right); //Apply Connection security settings first

            switch (securityRoleInfo.Override)
            {
                // Allow tree structure scan
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.None:
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAll:
                    {
                        // The walk below mirrors HasRight, but it returns the deciding override
                        // and item name instead of a yes or no.
                        var connections = ConnectionTree.GetHierarchy(connection, true, false);

                        // For a group the last hierarchy element is left out; with three elements
                        // and a group, the loop starts at index 1 instead of 2.
                        int skip = 0;
                        if (connection.ConnectionType == Daldevel.RemoteDesktopManager.ConnectionType.Group)
                            skip = 1;

                        for (var i = connections.Length - 1 - skip; i > -1; i--)
                        {
                            var item = connections[i];
                            if (item == null)
                                continue;

                            ConnectionRoleSetting securityRoleRight = GetRoleSetting(item, right); // Verify security settings of each item
                            switch (securityRoleRight.Override)
                            {
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.None:
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAll:
                                    continue;
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAllNoInherited:
                                    return new RightLevel(Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAllNoInherited, item.Name);
                                // For Custom the result carries the formatted role list instead of
                                // an override value.
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.Custom:
                                    {
                                        // If at least one user is present in the Users and Roles
                                        return new RightLevel(FormatRoleList(securityRoleRight.Roles), item.Name);
                                    }
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.DenyAll:
                                    return new RightLevel(Daldevel.RemoteDesktopManager.SecurityRoleOverride.DenyAll, item.Name); //Return the name of the first object where access isn't granted
                            }
                        }

                        return RightLevel.None;
                    }
                // Here the connection's own Custom setting decides, so its role list is shown with
                // no item name.
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.Custom:
                    {
                        // If at least one user is present in the Users and Roles
                        return new RightLevel(FormatRoleList(securityRoleInfo.Roles), string.Empty);
                    }
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAllNoInherited:
                    return new RightLevel(Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAllNoInherited, string.Empty);
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.DenyAll:
                    return new RightLevel(Daldevel.RemoteDesktopManager.SecurityRoleOverride.DenyAll, string.Empty);
            }

            return RightLevel.None;
        }

        public static bool HasDataSourceRight(Daldevel.RemoteDesktopManager.SecurityRoleDataSourceRight right, bool defaultValue = false)
        {
            // If we have administrator role right, everything is allowed.
            if (SecurityContext.IsAdministrator)
                return true;

            // If we are not on a secure datasource
            if (!IsSecurityEnabled)
                return defaultValue;

            // Data-source rights live on the root of the current connection, so
            // CurrentConnectionState.CurrentConnection must be set; unlike HasRight there is no
            // hierarchy walk, and AllowAll is not listed, so like None it ends with defaultValue.
            var securityRoleInfo = GetRoleSetting(CurrentConnectionState.CurrentConnection.Root, right);
            switch (securityRoleInfo.Override)
            {
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.Custom:
                    return IsUserInRoles(securityRoleInfo.Roles, SecurityContext.UserInfoIdText, SecurityContext.CurrentDataSourceName);
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAllNoInherited:
                    return true;
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.DenyAll:
                    return false;
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.None: //Apply default value
                    return defaultValue;
            }


            return defaultValue;
        }

        #region Private method

        private static DataSourceRoleSetting GetRoleSetting(Daldevel.RemoteDesktopManager.Business.RootConnection connection, Daldevel.RemoteDesktopManager.SecurityRoleDataSourceRight right)
        {
            // The root's own setting for that right is returned as is.
            return connection.GetRoleSetting(right);
        }

        private static ConnectionRoleSetting GetRoleSetting(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.SecurityRoleRight right)
        {
            // Custom profile: use the setting of this right
            if (connection.Security.RoleOverride == Daldevel.RemoteDesktopManager.SecurityRoleOverride.Custom)
            {
                return connection.Security.GetRoleSetting(right);
            }

            // Same override for every right
            return new ConnectionRoleSetting(right)
            {
                Override = connection.Security.RoleOverride
            };
        }

        private static bool HasRight(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.SecurityRoleRight right, bool defaultValue)
        {
            // If we have administrator role right, everything is allowed.
            if (SecurityContext.IsAdministrator)
                return true;

            // If we are not on a secure datasource
            if (!IsSecurityEnabled)
                return defaultValue;

            if (connection == null)
                return defaultValue;

            // The connection's own setting decides unless it is None or AllowAll, in which case
            // the hierarchy is consulted.
            var securityRoleInfo = GetRoleSetting(connection, right); //Apply Connection security settings first
            switch (securityRoleInfo.Override)
            {
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.None:
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAll:
                    {
                        var connections = ConnectionTree.GetHierarchy(connection, true, false);

                        // Walks the hierarchy from the last element to the first; None and
                        // AllowAll defer, and the first item with any other override decides.
                        // Example: over [A, B, C] with C None and B DenyAll, i=2 continues and i=1
                        // returns false; if every item defers, the result is defaultValue.
                        for (var i = connections.Length - 1; i > -1; i--)
                        {
                            var item = connections[i];
                            if (item == null)
                                continue;

                            ConnectionRoleSetting securityRoleRight = GetRoleSetting(item, right); // Verify security settings of each item
                            switch (securityRoleRight.Override)
                            {
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.None:
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAll:
                                    continue;
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAllNoInherited:
                                    return true;
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.Custom:
                                    {
                                        // If at least one user is present in the Users and Roles
                                        return IsUserInRoles(securityRoleRight.Roles, SecurityContext.UserInfoIdText, SecurityContext.CurrentDataSourceName);
                                    }
                                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.DenyAll:
                                    return false;
                            }
                        }

                        return defaultValue;
                    }
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.Custom:
                    {
                        // If at least one user is present in the Users and Roles
                        return IsUserInRoles(securityRoleInfo.Roles, SecurityContext.UserInfoIdText, SecurityContext.CurrentDataSourceName);
                    }
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.AllowAllNoInherited:
                    {
                        return true;
                    }
                case Daldevel.RemoteDesktopManager.SecurityRoleOverride.DenyAll:
                    {
                        return false;
                    }
            }

            return defaultValue;
        }

        private static bool IsUserInRoles(string[] roles, string userId, string userName)
        {
            // An entry matches when its text before the separator equals userName ignoring case,
            // when it equals userId exactly, or when it appears in the current custom roles; the
            // first match returns true, and a list with no entries gives false.
            foreach (string text1 in roles)
            {
                if (string.Compare(text1.Split(new[] { StringTable.ReadString(582927) }, StringSplitOptions.None)[0], userName, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                    (text1 == userId || SecurityContext.CustomRoles.Contains(text1)))
                    return true;
            }
            return false;
        }

        #endregion
    }
}
