/*
 * Loads an embedded resource once into a shared byte array, decoded by ResourceDecoder, and serves
 * strings from it by byte offset. Each entry is a length prefix followed by that many bytes of
 * UTF-16 text.
 */
namespace App.Connections
{
    using System;
    using System.Reflection;
    using System.IO;
    using System.Text;

    internal class StringTable
    {
        internal static readonly byte[] ResourceBytes;

        static StringTable()
        {
            if (StringTable.ResourceBytes == null)
            {
                string s;
                Stream stream;
                byte[] buffer;

                // The resource name is kept as base64 text and turned into a UTF-8 string before
                // the manifest stream is opened.
                s = "U2VydmljZXMk";
                buffer = Convert.FromBase64String(s);
                s = Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
                StringTable.ResourceBytes = ResourceDecoder.Decode(97L, stream);
            }
        }

        internal static string ReadString(int index)
        {
            int length;
            string s;

            length = 0;

            // Prefix forms: a clear top bit gives a one-byte length of 0 to 127; top bits 10 give
            // a two-byte big-endian length without those bits; top bits 11 give a four-byte
            // length. Example: 0x81 0x02 gives (1 << 8) | 2 = 258 bytes, read as 129 UTF-16
            // characters.
            if ((StringTable.ResourceBytes[index] & 0x80) == 0)
            {
                length = StringTable.ResourceBytes[index];
                index++;
            }
            else if ((StringTable.ResourceBytes[index] & 0x40) == 0)
            {
                length = (StringTable.ResourceBytes[index] & -129) << 0x8;
                length |= StringTable.ResourceBytes[index + 1];
                index += 2;
            }
            else
            {
                length = (StringTable.ResourceBytes[index] & -193) << 24;
                length |= StringTable.ResourceBytes[index + 1] << 16;
                length |= StringTable.ResourceBytes[index + 2] << 8;
                length |= StringTable.ResourceBytes[index + 3];
                index += 4;
            }

            // A zero length returns the empty string without decoding anything.
            if (length < 1)
            {
                return string.Empty;
            }

            s = Encoding.Unicode.GetString(StringTable.ResourceBytes, index, length);
            // Interning makes repeated reads at one offset return the same string instance.
            return string.Intern(s);
        }

        internal static string Get(int index)
        {
            return StringTable.ReadString(index);
        }
    }
}
