/*
 * Names the link protocol from a string-table entry and builds connection links by handing each
 * connection to ProtocolUrlHelper.
 */
namespace App.Connections {
using System.Security;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;

public class ProtocolHandler : IProtocolProvider, INamed {
    public ProtocolHandler()
    {
    }

    public string ProtocolName
    {
      get
      {
        return StringTable.ReadString(554951);
      }
    }

    /// <summary>
    /// A null connection yields an empty string, and template connections get a different link
    /// form.
    /// </summary>
    public string BuildConnectionLink(Connection connection)
    {
      return ProtocolUrlHelper.BuildConnectionLink(connection);
    }
}

}
