/*
 * Exposes the shared manager services through an object instance: the proxy, the resolve calls and
 * value mapping all forward to static members of ManagerCore, and the label is read from the
 * string table.
 */
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
    public class ManagerFacade : IManagerComponent, INamed
    {
        public IRemoteDesktopManagerProxy Proxy
        {
            get { return ManagerCore.Proxy; }
        }

        public string Label
        {
            get { return StringTable.Get(556148); }
        }

        public string Resolve(string prefix)
        {
            return ManagerCore.Resolve(prefix);
        }

        public string ResolveWithContext(string dataSourceName, string prefix)
        {
            return ManagerCore.ResolveWithContext(dataSourceName, prefix);
        }

        public string MapValue(string value, string prefix)
        {
            return ManagerCore.MapValue(value, prefix);
        }
    }
}
