/*
 * Exposes the static ID registry's lookup and removal through a PasswordSourceBase instance whose
 * display name comes from the string table.
 */
namespace App.Connections {
    public class IdRegistryAdapter : PasswordSourceBase, INamed {
        public string DisplayName {
            get { return StringTable.ReadString(582475); }
        }

        public bool Contains(DataSource2 connection) {
            return ConnectionIdRegistry.Contains(connection);
        }

        public void Unregister(DataSource2 connection) {
            ConnectionIdRegistry.Unregister(connection);
        }
    }
}
