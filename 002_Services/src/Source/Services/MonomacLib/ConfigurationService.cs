/*
 * Presents connection settings as a named provider whose every member forwards directly to a
 * static ConnectionInfo method.
 */
namespace App.Connections
{
    public class ConfigurationProvider : IProviderInfo, INamed
    {
        public ConfigurationProvider()
        {
        }

        public string Name { get { return StringTable.ReadString(560875); } }
        public string ResolvePath(string path)
        {
            return ConnectionInfo.LookupFirstValue(path);
        }

        public string GetDefault()
        {
            return ConnectionInfo.GetCurrentValue();
        }

        public string GetCurrent()
        {
            return ConnectionInfo.LoadSavedKey();
        }
    }
}
