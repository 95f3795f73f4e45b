/*
 * Holds a fixed list of strings read from the string table. The static constructor fills it once,
 * before the class is first used.
 */
using System.Collections.Generic;

namespace App.Connections {
    public static class ResourceKeys {
        private static readonly List<string> keys;
        static ResourceKeys() {
            keys = new List<string>();
            // Adds 46 entries in the listed order, and Keys returns them in that same order.
            keys.AddRange(new[] {StringTable.ReadString(581141), StringTable.ReadString(581154), StringTable.ReadString(581171), StringTable.ReadString(581194), StringTable.ReadString(581213), StringTable.ReadString(581232), StringTable.ReadString(581249), StringTable.ReadString(581268), StringTable.ReadString(581279), StringTable.ReadString(581294), StringTable.ReadString(581305), StringTable.ReadString(581316), StringTable.ReadString(581347), StringTable.ReadString(581374), StringTable.ReadString(581401), StringTable.ReadString(581450), StringTable.ReadString(581493), StringTable.ReadString(581540), StringTable.ReadString(581589), StringTable.ReadString(581634), StringTable.ReadString(581683), StringTable.ReadString(581742), StringTable.ReadString(581785), StringTable.ReadString(581846), StringTable.ReadString(581899), StringTable.ReadString(581952), StringTable.ReadString(581967), StringTable.ReadString(581976), StringTable.ReadString(581991), StringTable.ReadString(582000), StringTable.ReadString(582025), StringTable.ReadString(582044), StringTable.ReadString(582063), StringTable.ReadString(582086), StringTable.ReadString(582107), StringTable.ReadString(582128), StringTable.ReadString(582149), StringTable.ReadString(582170), StringTable.ReadString(582199), StringTable.ReadString(582220), StringTable.ReadString(582259), StringTable.ReadString(582298), StringTable.ReadString(582343), StringTable.ReadString(582382), StringTable.ReadString(582427), StringTable.ReadString(582454)});
        }

        /// <summary>
        /// List.ToArray copies the list, so each read allocates a new array. Changing the returned
        /// array never alters the stored keys.
        /// </summary>
        public static string[] Keys {
            get { return keys.ToArray(); }
        }
    }
}
