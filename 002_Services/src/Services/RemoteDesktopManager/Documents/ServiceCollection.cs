/*
 * Exposes a connection catalog by forwarding every property and method to static members of
 * AdminOverrides. The class holds no state of its own, so the loaded, dirty and enabled flags,
 * counts and connection lists all reflect whatever AdminOverrides holds at the moment they are
 * read.
 */
using Daldevel.RemoteDesktopManager.Business;
using File = System.IO.File;

namespace App.Connections
{
    public class ConnectionFacade2 : IConnectionCatalog, INamed
    {
        public Connection[] Connections
        {
            get { return AdminOverrides.AllConnections; }
        }

        public Connection[] FavoriteConnections
        {
            get { return AdminOverrides.FavoriteConnections; }
        }

        public Connection[] RecentConnections
        {
            get { return AdminOverrides.RecentConnections; }
        }

        public int ConnectionCount
        {
            get { return AdminOverrides.ConnectionCount; }
        }

        public bool IsLoaded
        {
            get { return AdminOverrides.IsLoaded; }
        }

        public bool IsDirty
        {
            get { return AdminOverrides.IsDirty; }
        }

        public bool IsEnabled
        {
            get { return AdminOverrides.IsEnabled; }
        }

        /// <summary>
        /// The name is read from the string table by its numeric key each time the property is
        /// read.
        /// </summary>
        public string DisplayName
        {
            get { return StringTable.ReadString(558466); }
        }

        /// <summary>
        /// Returns the same array as the Connections property, since both read
        /// AdminOverrides.AllConnections.
        /// </summary>
        public Connection[] GetAllConnections()
        {
            return AdminOverrides.AllConnections;
        }

        public Connection GetConnection(string id)
        {
            return AdminOverrides.GetConnection(id);
        }

        /// <summary>
        /// The includeSubConnections flag defaults to true and is passed on unchanged.
        /// </summary>
        public Connection FindConnection(string name, bool includeSubConnections = true)
        {
            return AdminOverrides.FindConnection(name, includeSubConnections);
        }

        public string ExpandVariables(string value, bool encode)
        {
            return AdminOverrides.ExpandVariables(value, encode);
        }

        public string Export()
        {
            return AdminOverrides.Export();
        }

        /// <summary>
        /// Nothing is cached here, so properties read after Reload return whatever AdminOverrides
        /// exposes afterwards.
        /// </summary>
        public void Reload()
        {
            AdminOverrides.Reload();
        }

        public void RemoveConnection(string id)
        {
            AdminOverrides.RemoveConnection(id);
        }
    }
}
