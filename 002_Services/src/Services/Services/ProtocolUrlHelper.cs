/*
 * Builds protocol links for connections and parses such links back into launch settings.
 * ParseArguments turns a URL into ProtocolArguments: it checks the URL, maps the host to an
 * action, then reads query values through ParseQuery and GetValue. ApplyUrlSettings copies those
 * arguments into the static QuickConnectLauncher settings, so the parsed URL's effect is shared
 * state rather than a return value. The link builders work the other way, joining string-table
 * pieces with AppSettings.CurrentDataSourceID and the connection ID.
 */
namespace App.Connections {
using System;
using System.Security;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;

public static  class ProtocolUrlHelper{
    public static string GetFirstParameter(System.Uri uri)
    {
      if (uri == null)
      {
        return string.Empty;
      }
      string text = uri.ToString();
      string[] parts = text.Split(new char[] { '&' });
      parts = parts[0].Split(new[] { '=' });
      if (ArrayUtils.IsNullOrEmpty(parts) || parts.Length < 2)
      {
        return string.Empty;
      }
      return parts[1];
    }

    public static string GetSecondParameter(System.Uri uri)
    {
      if (uri == null)
      {
        return string.Empty;
      }
      string text = uri.ToString();
      string[] parts = text.Split(new char[] { '&' });
      if (parts.Length < 2)
      {
        return string.Empty;
      }
      parts = parts[1].Split(new[] { '=' });
      if (ArrayUtils.IsNullOrEmpty(parts) || parts.Length < 2)
      {
        return string.Empty;
      }
      return parts[1];
    }

    /// <summary>
    /// Null or empty input gives an empty string instead of a bare prefix.
    /// </summary>
    public static string PrependScheme(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        return string.Empty;
      }
      return StringTable.ReadString(554449) + value;
    }

    public static string BuildConnectionLink(Connection connection)
    {
      if (connection == null)
      {
        return string.Empty;
      }
      // Template links use a different middle segment from ordinary links and also add a trailing
      // segment after the ID.
      if (connection.IsTemplate)
      {
        return StringTable.ReadString(554490) + AppSettings.CurrentDataSourceID + StringTable.ReadString(554535) + connection.ID + StringTable.ReadString(554556);
      }
      return StringTable.ReadString(554490) + AppSettings.CurrentDataSourceID + StringTable.ReadString(554571) + connection.ID;
    }

    public static string BuildActionLink(Connection connection,ProtocolHandlerAction action)
    {
      if (connection == null)
      {
        return string.Empty;
      }
      // This default text is kept for any action other than Assisted or Interactive.
      string actionText = StringTable.ReadString(549586);
      switch (action)
      {
        case ProtocolHandlerAction.Assisted:
        actionText = StringTable.ReadString(554590);
        break;
        case ProtocolHandlerAction.Interactive:
        actionText = StringTable.ReadString(554599);
        break;
      }
      if (connection.IsTemplate)
      {
        // The data source ID, the connection ID and the action text are the format arguments, in
        // that order, and template connections use a separate format string.
        return string.Format(StringTable.ReadString(554608), AppSettings.CurrentDataSourceID, connection.ID, actionText);
      }
      return string.Format(StringTable.ReadString(554697), AppSettings.CurrentDataSourceID, connection.ID, actionText);
    }

    /// <summary>
    /// Returns null on every path. A URL that fails to parse, or one whose data source, connection,
    /// template and filter are all empty, leaves the launcher settings unchanged. Any other URL
    /// overwrites each launcher field listed below, including with empty strings for absent keys.
    /// </summary>
    public static int? ApplyUrlSettings(string url)
    {
      ProtocolArguments arguments = ParseArguments(url);
      if (arguments == null || string.IsNullOrEmpty(arguments.DataSourceID) && string.IsNullOrEmpty(arguments.ConnectionID) && string.IsNullOrEmpty(arguments.TemplateID) && string.IsNullOrEmpty(arguments.Filter))
      {
        return null;
      }
      QuickConnectLauncher.Action = arguments.Action;
      QuickConnectLauncher.DataSourceID = StringUtils.ToGuid(arguments.DataSourceID);
      // The single connection ID from the URL becomes a one-element array.
      QuickConnectLauncher.ConnectionIDs = new Guid[] { StringUtils.ToGuid(arguments.ConnectionID) };
      QuickConnectLauncher.Department = arguments.Department;
      QuickConnectLauncher.HostName = arguments.HostName;
      QuickConnectLauncher.PortText = arguments.PortText;
      QuickConnectLauncher.UserName = arguments.UserName;
      QuickConnectLauncher.Domain = arguments.Domain;
      QuickConnectLauncher.Password = arguments.Password;
      QuickConnectLauncher.TabPageName = arguments.TabPage;
      QuickConnectLauncher.TabTitle = arguments.TabTitle;
      QuickConnectLauncher.TemplateID = arguments.TemplateID;
      QuickConnectLauncher.Filter = arguments.Filter;
      return null;
    }

    /// <summary>
    /// A missing key gives an empty string, not null, so each string argument built from it is at
    /// least empty. Decoding happens here, because ParseQuery stores values still URL-encoded.
    /// </summary>
    private static string GetValue(Dictionary<string,string> values,string key, bool decode=true)
    {
      if (!values.ContainsKey(key))
      {
        return string.Empty;
      }
      if (!decode)
      {
        return values[key];
      }
      return HtmlUtils.UrlDecode(values[key]);
    }

    /// <summary>
    /// If the string-table marker is absent, IndexOf returns -1 and the +1 makes the substring
    /// start at 0, so the whole text is parsed.
    /// </summary>
    private static Dictionary<string,string> ParseQuery(string query)
    {
      string[] pairs = query.Substring(query.IndexOf(StringTable.ReadString(6969), System.StringComparison.Ordinal) + 1).Split(new char[] { '&' });
      Dictionary<string,string> values = new Dictionary<string,string>();
      foreach (string pair in pairs)
      {
        string[] keyValue = pair.Split(new char[] { '=' });
        // A piece without '=' is skipped. For "a=b=c" only "b" is kept as the value.
        if (keyValue.Length <= 1)
        {
          continue;
        }
        // Keys are upper-cased with the current culture, so lookups must use upper-case keys. A
        // repeated key makes Dictionary.Add throw ArgumentException.
        values.Add(keyValue[0].ToUpper(), keyValue[1]);
      }
      return values;
    }

    private static ProtocolArguments ParseArguments(string url)
    {
      if (string.IsNullOrEmpty(url))
      {
        return null;
      }
      // This replacement runs before the well-formed check, so the check and the Uri parse both
      // see the rewritten text.
      url = url.Replace(StringTable.ReadString(6228), StringTable.ReadString(554770));
      if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
      {
        return null;
      }
      Uri uri = new Uri(url);
      Dictionary<string,string> values = ParseQuery(uri.Query);
      ProtocolHandlerAction action = ProtocolHandlerAction.None;
      // The host picks the action, compared upper-cased against three string-table values. Any
      // other host leaves the action as None, and the method returns null.
      string host = uri.Host.ToUpperInvariant();
      if (host == StringTable.ReadString(554777))
      {
        action = ProtocolHandlerAction.Open;
      }
      else if (host == StringTable.ReadString(554786))
      {
        action = ProtocolHandlerAction.Interactive;
      }
      else if (host == StringTable.ReadString(554795))
      {
        action = ProtocolHandlerAction.Assisted;
      }
      if (action == ProtocolHandlerAction.None)
      {
        return null;
      }
      ProtocolArguments arguments = new ProtocolArguments();
      arguments.Action = action;
      // The raw data source value goes through AppSettings.ResolveDataSourceID before it is
      // stored, so ApplyUrlSettings's emptiness check sees the resolved value.
      arguments.DataSourceID = AppSettings.ResolveDataSourceID(GetValue(values, StringTable.ReadString(554804), true));
      arguments.Department = GetValue(values, StringTable.ReadString(554825), true);
      arguments.ConnectionID = GetValue(values, StringTable.ReadString(554846), true);
      arguments.TemplateID = GetValue(values, StringTable.ReadString(554861), true);
      arguments.HostName = GetValue(values, StringTable.ReadString(39119), true);
      arguments.PortText = GetValue(values, StringTable.ReadString(41705), true);
      arguments.UserName = GetValue(values, StringTable.ReadString(554878), true);
      arguments.Domain = GetValue(values, StringTable.ReadString(33355), true);
      // The password is only turned into a SecureString after GetValue has decoded it as a plain
      // string.
      arguments.Password = StringUtils.ToSecureString(GetValue(values, StringTable.ReadString(553239), true));
      arguments.TabPage = GetValue(values, StringTable.ReadString(554895), true);
      arguments.TabTitle = GetValue(values, StringTable.ReadString(554910), true);
      // When present and non-empty, this second title key overrides the tab title read just above.
      string title = GetValue(values, StringTable.ReadString(554921), true);
      if (!string.IsNullOrEmpty(title))
      {
        arguments.TabTitle = title;
      }
      arguments.Filter = GetValue(values, StringTable.ReadString(554938), true);
      return arguments;
    }

    /// <summary>
    /// Holds one parsed link. ParseArguments fills every property, and ApplyUrlSettings copies them
    /// one for one into QuickConnectLauncher.
    /// </summary>
    public class ProtocolArguments
    {
        private ProtocolHandlerAction action;

        private string connectionID;

        private string dataSourceID;

        private string department;

        private string domain;

        private string filter;

        private string hostName;

        /// <summary>
        /// Kept as a SecureString and passed to QuickConnectLauncher.Password in that form.
        /// </summary>
        private SecureString password;

        private string portText;

        private string tabPage;

        private string tabTitle;

        private string templateID;

        private string userName;

        public ProtocolHandlerAction Action
        {
          get
          {
            return this.action;
          }
          set
          {
            this.action = value;
          }
        }

        public string ConnectionID
        {
          get
          {
            return this.connectionID;
          }
          set
          {
            this.connectionID = value;
          }
        }

        public string DataSourceID
        {
          get
          {
            return this.dataSourceID;
          }
          set
          {
            this.dataSourceID = value;
          }
        }

        public string Department
        {
          get
          {
            return this.department;
          }
          set
          {
            this.department = value;
          }
        }

        public string Domain
        {
          get
          {
            return this.domain;
          }
          set
          {
            this.domain = value;
          }
        }

        public string Filter
        {
          get
          {
            return this.filter;
          }
          set
          {
            this.filter = value;
          }
        }

        public string HostName
        {
          get
          {
            return this.hostName;
          }
          set
          {
            this.hostName = value;
          }
        }

        public SecureString Password
        {
          get
          {
            return this.password;
          }
          set
          {
            this.password = value;
          }
        }

        public string PortText
        {
          get
          {
            return this.portText;
          }
          set
          {
            this.portText = value;
          }
        }

        public string TabPage
        {
          get
          {
            return this.tabPage;
          }
          set
          {
            this.tabPage = value;
          }
        }

        public string TabTitle
        {
          get
          {
            return this.tabTitle;
          }
          set
          {
            this.tabTitle = value;
          }
        }

        public string TemplateID
        {
          get
          {
            return this.templateID;
          }
          set
          {
            this.templateID = value;
          }
        }

        public string UserName
        {
          get
          {
            return this.userName;
          }
          set
          {
            this.userName = value;
          }
        }

    }
}

}
