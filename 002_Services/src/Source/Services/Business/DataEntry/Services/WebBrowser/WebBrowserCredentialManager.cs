using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    internal static partial class ConnectionRegistry
    {
        /// <summary>
        /// Built-in descriptors
        /// </summary>
        private readonly static List<DataEntryConnectionTypeDescriptor> m_listDataEntryDescriptor = new List<DataEntryConnectionTypeDescriptor>();

        /// <summary>
        /// Built-in web login
        /// </summary>
        private readonly static List<LoginTemplate> m_listWebLogin = new List<LoginTemplate>();

        #region Built-in DataEntry descriptor

        /// <summary>
        /// Get the available data entry connection type descriptor
        /// </summary>
        public static DataEntryConnectionTypeDescriptor[] ConnectionTypeDescriptors
        {
            // ToArray hands out a copy, so callers cannot add or remove descriptors from the
            // registry through this property.
            get { return m_listDataEntryDescriptor.ToArray(); }
        }

        #endregion

        #region Built-in webpage login

        /// <summary>
        /// Get the available web login templates
        /// </summary>
        public static LoginTemplate[] LoginTemplates
        {
            get
            {
                // Each call returns a new copy of the template list, already sorted by Name in the
                // static constructor.
                return m_listWebLogin.ToArray();
            }
        }

        #endregion
        
        /// <summary>
        /// Create a data entry connection from a web login template
        /// </summary>
        /// <returns>Data entry connection</returns>
        public static Connection CreateConnection(LoginTemplate webLogin)
        {
            // A null template gives a null connection rather than an exception.
            if (webLogin == null)
                return null;

            Connection connection = ConnectionHelper.CreateConnection(ConnectionType.DataEntry, false);
            // Exactly one Web type with an empty sub-type description is added.
            // FindConnectionTypeDescriptor matches it against a descriptor whose Description is
            // empty.
            connection.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo(DataEntryConnectionType.Web, string.Empty));
            connection.Name = webLogin.Name;
            // Paired with OpenUrl below, this makes GetOpenConnectionMode return NewTab for
            // connections built from a template.
            connection.DataEntry.ViewUrlDisplayMode = ConnectionDisplayMode.NewTabOrWindow;
            connection.DataEntry.DefaultAction = DataEntryAction.OpenUrl;
            // Only the first entry of Urls is used, so the template is expected to carry at least
            // one URL.
            connection.DataEntry.Url = webLogin.Urls[0];

            return connection;
        }

        /// <summary>
        /// Get the DataEntry descriptor
        /// </summary>
        /// <param name="type">DataEntry type</param>
        /// <param name="description">DataEntry description</param>
        /// <returns>DataEntry descriptor if found, otherwise null</returns>
        public static DataEntryConnectionTypeDescriptor FindConnectionTypeDescriptor(
            DataEntryConnectionType type, string description)
        {
            // Null is treated as empty so the ToUpper call below cannot be made on null. A null
            // description therefore matches a descriptor with an empty Description.
            if (description == null)
                description = string.Empty;

            // The scan runs in registration order and returns the first match. Built-in
            // descriptors are added in the static constructor, before any RegisterAddOn call, so
            // they win over an add-on with the same type and description.
            foreach (DataEntryConnectionTypeDescriptor descriptor in m_listDataEntryDescriptor)
            {
                if (descriptor.ConnectionType == type)
                {
                    // Every descriptor with a matching type must be a SubTypeContactHandler with a
                    // non-null Description, or this cast or ToUpper throws. The comparison ignores
                    // case under the current culture, so "web" and "WEB" match.
                    if (((SubTypeContactHandler)descriptor).Description.ToUpper() == description.ToUpper())
                        return descriptor;
                }
            }
            // A null result means no descriptor matched, and IsConnectionTypeSupported reports
            // that as unsupported.
            return null;
        }

        /// <summary>
        /// Normalize the connection display mode
        /// </summary>
        /// <param name="connectionDisplayMode">Storage connection display type</param>
        /// <returns>Normalized connection display type</returns>
        public static ConnectionDisplayMode NormalizeDisplayMode(ConnectionDisplayMode connectionDisplayMode)
        {
            // Only NewTabOrWindow survives unchanged. Every other stored value, including unknown
            // ones, maps to ExternalBrowser.
            switch (connectionDisplayMode)
            {
                case ConnectionDisplayMode.NewTabOrWindow:
                    return ConnectionDisplayMode.NewTabOrWindow;

                case ConnectionDisplayMode.ExternalBrowser:
                    return ConnectionDisplayMode.ExternalBrowser;

                default:
                    return ConnectionDisplayMode.ExternalBrowser;
            }
        }

        /// <summary>
        /// Convert the storage connection action to the open connection mode
        /// </summary>
        /// <param name="connection">The connection to convert</param>
        /// <returns>Open connection mode</returns>
        public static OpenConnectionMode GetOpenConnectionMode(Connection connection)
        {
            // A null connection opens with the default mode instead of throwing.
            if (connection == null)
                return OpenConnectionMode.Default;

            // The connection type is not checked here. DataEntry is read directly, so it must be
            // present on any connection passed in.
            switch (connection.DataEntry.DefaultAction)
            {
                case DataEntryAction.Nothing:
                    return OpenConnectionMode.Default;

                case DataEntryAction.Connect:
                    // Connect is the only action whose result depends on the display mode. Any
                    // stored mode other than NewTabOrWindow opens in the external browser.
                    if (NormalizeDisplayMode(connection.DataEntry.ViewUrlDisplayMode) == ConnectionDisplayMode.NewTabOrWindow)
                        return OpenConnectionMode.NewTab;
                    else
                        return OpenConnectionMode.ExternalBrowser;

                case DataEntryAction.OpenUrl:
                    // OpenUrl always opens in a tab, whatever ViewUrlDisplayMode holds.
                    return OpenConnectionMode.NewTab;

                // The form-fill actions do not map by name. ExecuteAndPostFormFill opens
                // externally, while ExecuteAndManageCredentials is the one mapped to
                // WebBrowserPostFormFill.
                case DataEntryAction.ExecuteAndPostFormFill:
                    return OpenConnectionMode.ExternalBrowser;

                case DataEntryAction.ExecuteAndManageCredentials:
                    return OpenConnectionMode.WebBrowserPostFormFill;

                case DataEntryAction.ExecuteAndPreFormFill:
                    return OpenConnectionMode.PreFormFill;

                case DataEntryAction.NativePostFormFill:
                    return OpenConnectionMode.NativePostFormFill;

                // Nothing and any action not listed, including values added to the enum later,
                // fall back to Default.
                default:
                    return OpenConnectionMode.Default;
            }
        }

        /// <summary>
        /// Get the clipboard custom actions
        /// </summary>
        /// <param name="connection">Cached connection data</param>
        /// <returns>List of clipboard custom actions</returns>
        public static ClipboardAction[] GetClipboardActions(Connection connection)
        {
            // Actions are gathered from every descriptor in registration order with no duplicate
            // removal. The same action offered by two descriptors appears twice.
            var result = new List<ClipboardAction>();

            foreach (DataEntryConnectionTypeDescriptor descriptor in m_listDataEntryDescriptor)
            {
                foreach (ClipboardAction clipboard in descriptor.ClipboardCustomActions)
                {
                    // The connection goes to ShouldDisplay unchecked, so each action must cope
                    // with a null connection.
                    if (clipboard.ShouldDisplay(connection))
                    {
                        result.Add(clipboard);
                    }
                }
            }
            // With no matching action this is an empty array, never null.
            return result.ToArray();
        }

        /// <summary>
        /// Get the connection host
        /// </summary>
        /// <param name="connection">Cached connection data</param>
        /// <returns>Connection host</returns>
        public static string GetHost(Connection connection)
        {
            // The guards return an empty string, but a DataEntry connection with no host can still
            // return null from the property below.
            if (connection == null)
                return string.Empty;

            if (connection.ConnectionType != ConnectionType.DataEntry)
                return string.Empty;

            return connection.DataEntry.Host;
        }

        /// <summary>
        /// Get the connection domain
        /// </summary>
        /// <param name="connection">Cached connection data</param>
        /// <returns>Connection domain</returns>
        public static string GetDomain(Connection connection)
        {
            if (connection == null)
                return string.Empty;

            if (connection.ConnectionType != ConnectionType.DataEntry)
                return string.Empty;

            string domain = connection.DataEntry.Domain;

            // Domain takes precedence. WebDomain is used only when Domain is null or empty, and it
            // is returned as-is even if it is empty too.
            if (!string.IsNullOrEmpty(domain))
                return domain;

            return connection.DataEntry.WebDomain;
        }

        /// <summary>
        /// Get the connection password
        /// </summary>
        /// <param name="connection">Cached connection data</param>
        /// <returns>Connection password</returns>
        public static string GetPassword(Connection connection)
        {
            if (connection == null)
                return string.Empty;

            if (connection.ConnectionType != ConnectionType.DataEntry)
                return string.Empty;

            // The first non-empty value wins, in this order: Password, WebPassword, then the POP3,
            // IMAP and SMTP passwords. Reordering the checks changes which secret is returned for
            // entries that fill several.
            if (!string.IsNullOrEmpty(connection.DataEntry.Password))
                return connection.DataEntry.Password;
            else if (!string.IsNullOrEmpty(connection.DataEntry.WebPassword))
                return connection.DataEntry.WebPassword;
            else if (!string.IsNullOrEmpty(connection.DataEntry.EmailPOP3Password))
                return connection.DataEntry.EmailPOP3Password;
            else if (!string.IsNullOrEmpty(connection.DataEntry.EmailIMAPPassword))
                return connection.DataEntry.EmailIMAPPassword;
            else if (!string.IsNullOrEmpty(connection.DataEntry.EmailSMTPPassword))
                return connection.DataEntry.EmailSMTPPassword;

            // Reached only when all five password fields are null or empty.
            return string.Empty;
        }

        /// <summary>
        /// Get the connection port
        /// </summary>
        /// <param name="connection">Cached connection data</param>
        /// <returns>Always 0</returns>
        public static int GetPort(Connection connection)
        {
            // The connection is ignored, so every data entry reports port 0.
            return 0;
        }

        /// <summary>
        /// Get the connection user name
        /// </summary>
        /// <param name="connection">Cached connection data</param>
        /// <returns>Connection username</returns>
        public static string GetUserName(Connection connection)
        {
            if (connection == null)
                return string.Empty;

            if (connection.ConnectionType != ConnectionType.DataEntry)
                return string.Empty;

            // The first non-empty value wins, in this order: UserName, WebUserName, then Email as
            // a last resort.
            if (!string.IsNullOrEmpty(connection.DataEntry.UserName))
                return connection.DataEntry.UserName;
            else if (!string.IsNullOrEmpty(connection.DataEntry.WebUserName))
                return connection.DataEntry.WebUserName;
            else if (!string.IsNullOrEmpty(connection.DataEntry.Email))
                return connection.DataEntry.Email;
            
            return string.Empty;
        }

        /// <summary>
        /// Get the connection host to display
        /// </summary>
        /// <param name="connection">Cached connection data</param>
        /// <returns>Connection host</returns>
        public static string GetDisplayHost(Connection connection)
        {
            // The display host is currently the same value as GetHost, with the same empty-string
            // rules.
            return GetHost(connection);
        }

        /// <summary>
        /// Get the formatted combine connection type and sub connection type
        /// </summary>
        /// <param name="type">Connection type</param>
        /// <param name="description">Sub connection description</param>
        /// <returns>Formatted combine connection type and type description</returns>
        public static string GetConnectionTypeLabel(
            DataEntryConnectionType type, string description)
        {
            // For None, a localized string-table text is followed by the enum name.
            if (type == DataEntryConnectionType.None)
                return StringTable.ReadString(45225) + type;

            else if (string.IsNullOrEmpty(description))
                return type.ToString();

            // The type name and description are joined with no separator. For example, Web with
            // "Login" gives "WebLogin".
            return type + description;
        }

        /// <summary>
        /// Test if the connection is a specified data entry connection
        /// </summary>
        /// <param name="connection">The connection to test</param>
        /// <param name="type">The data entry connection type</param>
        /// <returns>True if the connection is of the type, False otherwise</returns>
        public static bool HasConnectionType(Connection connection, DataEntryConnectionType type)
        {
            // A null or non-DataEntry connection never has a data entry type, so the answer is
            // false rather than an exception.
            if (connection == null)
                return false;

            if (connection.ConnectionType != ConnectionType.DataEntry)
                return false;

            return connection.DataEntry.HasConnectionType(type);
        }

        /// <summary>
        /// Test if all the connection types of a data entry are supported
        /// </summary>
        /// <param name="connection">The data connection to test</param>
        /// <returns>True if the connection types are supported</returns>
        public static bool IsConnectionTypeSupported(DataEntryConnection connection)
        {
            // The connection must not be null. An empty ConnectionTypes list counts as supported,
            // because the loop never finds a failing entry.
            foreach (DataEntryConnectionTypeInfo info in connection.ConnectionTypes)
            {
                if (!IsConnectionTypeSupported(info.DataEntryConnectionType, info.SubConnectionType))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Test if the data entry connection type is supported
        /// </summary>
        /// <param name="type">The data entry connection type</param>
        /// <param name="strType">The sub connection type</param>
        /// <returns>True if the connection type is supported</returns>
        public static bool IsConnectionTypeSupported(DataEntryConnectionType type, string strType)
        {
            // A null sub-type is matched as an empty description by FindConnectionTypeDescriptor.
            DataEntryConnectionTypeDescriptor descriptor = FindConnectionTypeDescriptor(type, strType);

            if (descriptor == null)
                return false;

            // A descriptor that is found but not editable under ConnectionActionPolicy still
            // counts as unsupported.
            return ConnectionActionPolicy.CanEditConnection(descriptor);
        }

        /// <summary>
        /// Register the add-on to be a data entry connection
        /// </summary>
        /// <param name="addOn">The add-on to register</param>
        /// <param name="isAddon">Describe if is an addon or a built-in data entry</param>
        public static void RegisterAddOn(RemoteDesktopManager.AddOn.IDataEntryAddOn addOn, bool isAddon)
        {
            // A null add-on or one with an empty AddOnID is dropped silently.
            if (addOn == null || addOn.AddOnID == Guid.Empty)
                return;

            AddOnConnectionTypeDescriptor descriptor = new AddOnConnectionTypeDescriptor(addOn);
            descriptor.IsAddOn = isAddon;

            // There is no duplicate check, so registering the same add-on twice adds two
            // descriptors. Lookups only ever find the first one.
            m_listDataEntryDescriptor.Add(descriptor);
        }

        /// <summary>
        /// Log a note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        /// <param name="value">Note value</param>
        public static void SetNote(Connection connection, string value)
        {
            if (connection == null)
                return;

            ConnectionLogHelper.LogEntryViewed(connection, StringTable.ReadString(45234), value);
        }

        /// <summary>
        /// Log a formatted note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        /// <param name="paramID">Parameter to format the note with</param>
        public static void SetFormattedNote(Connection connection, string paramID)
        {
            if (connection == null)
                return;

            // The string-table text is used as a format string with paramID substituted. No
            // separate value is logged.
            ConnectionLogHelper.LogEntryViewed(connection, string.Format(StringTable.ReadString(45269), paramID), null);
        }

        /// <summary>
        /// Log a host note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        /// <param name="value">Note value</param>
        public static void SetHostNote(Connection connection, string value)
        {
            if (connection == null)
                return;

            ConnectionLogHelper.LogEntryViewed(connection, StringTable.ReadString(45316), value);
        }

        /// <summary>
        /// Log a domain note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        /// <param name="value">Note value</param>
        public static void SetDomainNote(Connection connection, string value)
        {
            if (connection == null)
                return;

            ConnectionLogHelper.LogEntryViewed(connection, StringTable.ReadString(45369), value);
        }

        /// <summary>
        /// Log a password note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        /// <param name="value">Note value</param>
        public static void SetPasswordNote(Connection connection, string value)
        {
            if (connection == null)
                return;

            ConnectionLogHelper.LogEntryViewed(connection, StringTable.ReadString(45426), value);
        }

        /// <summary>
        /// Log a user name note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        /// <param name="value">Note value</param>
        public static void SetUserNameNote(Connection connection, string value)
        {
            if (connection == null)
                return;

            ConnectionLogHelper.LogEntryViewed(connection, StringTable.ReadString(45479), value);
        }

        /// <summary>
        /// Log on the parent connection that a connection was added to a credential repository
        /// </summary>
        /// <param name="parentConnection">Connection to log on</param>
        /// <param name="connection">Connection that was added</param>
        /// <param name="repositoryDestination">Credential repository destination</param>
        public static void AddCredentialRepositoryNote(Connection parentConnection, Connection connection,
            CredentialRepositoryDestination repositoryDestination)
        {
            // Only the added connection is checked for null. The note is written on
            // parentConnection and names the child connection and the destination.
            if (connection == null)
                return;

            ConnectionLogHelper.LogInfo(parentConnection, string.Format(StringTable.ReadString(45538), connection.Name, repositoryDestination));
        }

        /// <summary>
        /// Log an email note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        /// <param name="value">Note value</param>
        public static void SetEmailNote(Connection connection, string value)
        {
            if (connection == null)
                return;

            ConnectionLogHelper.LogEntryViewed(connection, StringTable.ReadString(45577), value);
        }

        /// <summary>
        /// Log a web note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        /// <param name="value">Note value</param>
        public static void SetWebNote(Connection connection, string value)
        {
            if (connection == null)
                return;

            ConnectionLogHelper.LogEntryViewed(connection, StringTable.ReadString(45620), value);
        }

        /// <summary>
        /// Log a cleared note on a connection
        /// </summary>
        /// <param name="connection">Connection to log on</param>
        public static void ClearNote(Connection connection)
        {
            if (connection == null)
                return;

            // A cleared note is logged with a null value.
            ConnectionLogHelper.LogEntryViewed(connection, StringTable.ReadString(45691), null);
        }
    }
}
