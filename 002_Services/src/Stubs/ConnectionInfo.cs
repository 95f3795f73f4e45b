/*
 * Queries the macOS system configuration. IsReachable reads network reachability flags.
 * GetCurrentValue gets a saved key from the dynamic store through LoadSavedKey and passes it to
 * LookupFirstValue, which returns the first element of an array found under that key's store
 * entry.
 */
#pragma warning disable 1591
using MonoMac.Foundation;
using MonoMac.Security;
using MonoMac.SystemConfiguration;

namespace App.Connections
{
    public static class ConnectionInfo
    {
        public static bool IsReachable
        {
            get
            {
                NetworkReachability reachability = new MonoMac.SystemConfiguration.NetworkReachability(System.Net.IPAddress.Any);
                reachability.Schedule();
                NetworkReachabilityFlags flags;
                reachability.TryGetFlags(out flags);
                // True only when Reachable is set and ConnectionRequired is not, so a link that
                // must first be brought up counts as unreachable.
                return flags.HasFlag(NetworkReachabilityFlags.Reachable) && !flags.HasFlag(NetworkReachabilityFlags.ConnectionRequired);
            }
        }

        public static string LookupFirstValue(string hash)
        {
            if (string.IsNullOrEmpty(hash))
                return null;

            string result = null;
            DynamicStore store = new DynamicStore(StringTable.ReadString(558815));
            NSDictionary values = new NSDictionary(store.GetValue(StringTable.ReadString(558866) + hash + StringTable.ReadString(558917)));
            // The result stays null unless this entry is an array with at least one element, and
            // only index 0 is read.
            if (values.ObjectForKey(new NSString(StringTable.ReadString(558928))) is NSArray chain)
            {
                if (chain.Count > 0)
                {
                    result = new NSString(chain.ValueAt(0)).ToString();
                }
            }

            return result;
        }
        public static string GetCurrentValue()
        {
            string savedKey = LoadSavedKey();
            // When no key is saved, LookupFirstValue receives null and returns null without
            // opening the store.
            string value = LookupFirstValue(savedKey);

            return value;
        }

        public static string LoadSavedKey()
        {
            DynamicStore store = new DynamicStore(StringTable.ReadString(558815));
            NSDictionary values = new NSDictionary(store.GetValue(StringTable.ReadString(558947)));

            // The as cast gives null when the entry is absent or is not a string.
            NSString hash = values.ValueForKey(new NSString(StringTable.ReadString(559000))) as NSString;
            if (hash != null)
            {
                return hash.ToString();
            }

            return null;
        }
    }
}
#pragma warning restore 1591
