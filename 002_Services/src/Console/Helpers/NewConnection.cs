/*
 * Builds a one-off connection from a quick-connect entry and opens it, then records the entered
 * host in a most-recent-first history kept in the user settings. The type string picks a built-in
 * connection kind or a localized RDP label, and any other value is tried as a template id. The
 * host, name and optional credentials are filled in before the launch.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Properties;

namespace App.Connections
{
    public static class QuickConnectHelper
    {
        public static bool OpenQuickConnect(string ipOrName, string user, string password, string type, OpenConnectionMode mode)
        {
            Connection connection = null;

            switch (type)
            {
                case "VNC":
                    {
                        connection = ConnectionHelper.CreateConnection(ConnectionType.VNC, true);
                        break;
                    }
                case "SSH":
                    {
                        connection = ConnectionHelper.CreateConnection(ConnectionType.WebBrowser, true);
                        if (!ipOrName.ToUpper().StartsWith("SSH://"))
                        {
                            ipOrName = "ssh://" + ipOrName;
                        }
                        break;
                    }
                case "RDP":
                    {
                        connection = ConnectionHelper.CreateConnection(ConnectionType.RDPConfigured, true);
                        break;
                    }
                default:
                    {
                        // A type equal to this string-table entry is handled like RDP. Any other
                        // text is tried as a template id, and for templates the mode is forced to
                        // QuickConnect.
                        if (type == StringTable.ReadString(68370))
                        {
                            connection = ConnectionHelper.CreateConnection(ConnectionType.RDPConfigured, true);
                        }
                        else
                        {
                            // Handle some specific cases where the type could be the template uid
                            connection = TemplateManager.CloneConnectionTemplate(type);
                            mode = OpenConnectionMode.QuickConnect;
                        }
                        break;
                    }
            }

            // If no connection was produced, the user is warned and false is returned; nothing is
            // opened and nothing is added to history.
            if (connection == null)
            {
                AppServices.Dialogs.ShowWarningMessage(ErrorMessages.UnableToFindTheSelectedTemplate, false);
                return false;
            }

            // The host is overwritten only when the connection has no %HOST% placeholder in
            // HostWithPort or, for web-browser connections, in the URL. Such templates keep their
            // placeholders, and the entered value travels in QuickConnectValue.
            if (!StringUtils.NullToEmpty(connection.HostWithPort).Contains("%HOST%"))
            {
                if (connection.ConnectionType != ConnectionType.WebBrowser ||
                    !StringUtils.NullToEmpty(connection.WebBrowserUrl).Contains("%HOST%"))
                {
                    connection.HostWithPort = ipOrName;
                }
            }

            connection.QuickConnectValue = ipOrName;
            // The name is the prefix plus the host, so a prefix of QC- and a host of srv1 give
            // QC-srv1.
            if (!string.IsNullOrEmpty(AppConfig.ActionQueueSettings.QuickConnectPrefix))
            {
                connection.Name = AppConfig.ActionQueueSettings.QuickConnectPrefix + ipOrName;
            }
            else
            {
                connection.Name = ipOrName;
            }
            // A blank user or password leaves whatever the template or the defaults already set.
            if (!string.IsNullOrEmpty(user))
            {
                connection.HostUserName = user;
            }
            if (!string.IsNullOrEmpty(password))
            {
                connection.HostPassword = password;
            }

            // The launch result is not checked, so history is updated and true is returned
            // whenever a connection was built.
            ConnectionLaunchInfo ret = ConnectionHelper.OpenConnection(connection, mode);

            AddQuickConnectHistory(ipOrName);

            return true;
        }

        public static void AddQuickConnectHistory(string ipOrName)
        {
            // Blank or whitespace entries are ignored, and nothing is stored when the maximum item
            // setting is zero or less.
            if (string.IsNullOrEmpty(StringUtils.NullToEmpty(ipOrName).Trim()))
            {
                return;
            }

            if (AppConfig.ActionQueueSettings.QuickConnectMaxItem > 0)
            {
                // Removing the entry first moves an existing entry to the front instead of adding
                // a duplicate.
                bool removed = AppConfig.ActionQueueSettings.QuickConnect.Remove(ipOrName);

                AppConfig.ActionQueueSettings.QuickConnect.Insert(0, ipOrName);
                // The list is trimmed to twice the configured maximum by dropping the oldest
                // entries from the end; with a maximum of 5, up to 10 entries are kept.
                while (AppConfig.ActionQueueSettings.QuickConnect.Count > (AppConfig.ActionQueueSettings.QuickConnectMaxItem * 2))
                {
                    AppConfig.ActionQueueSettings.QuickConnect.RemoveAt(AppConfig.ActionQueueSettings.QuickConnect.Count - 1);
                }

                // Settings are saved each time an entry is added.
                AppConfig.PersistUserExtensions(false);
            }
        }
    }
}
