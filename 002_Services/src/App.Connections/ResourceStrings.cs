/*
 * Supplies fixed UI strings from the string table and reads embedded resource text by name,
 * optionally in a given encoding, by forwarding to EmbeddedResources. Each property reads the
 * string table again on every access.
 */
using System.Text;


namespace App.Connections
{
    public class ResourceStrings : IResourceText, INamed
    {
        public string Header => StringTable.ReadString(547747);
        public string Footer => StringTable.ReadString(547858);

        public string Caption => StringTable.ReadString(530068);
        public string Tooltip => StringTable.ReadString(548016);
        public string Title => StringTable.ReadString(548176);

        public string ReadText(string resourceName)
        {
            return EmbeddedResources.ReadResourceText(resourceName);
        }

        public string ReadText(string resourceName, Encoding encoding)
        {
            return EmbeddedResources.ReadResourceText(resourceName, encoding);
        }
    }
}
