using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace App.Connections
{
	/// <summary>
	/// Builds the string table that StringTable.ReadString reads from the embedded text resource,
	/// one string a line: offset, a tab, then the text with \t, \n, \r and \\ escaped.
	/// Each string is placed at its offset as its length in bytes (1, 2 or 4 bytes) followed by its UTF-16LE bytes.
	/// </summary>
	internal static class ResourceDecoder
	{
		internal static byte[] Decode(long key, Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			SortedDictionary<int, string> strings = new SortedDictionary<int, string>();
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length == 0)
					{
						continue;
					}

					int tab = line.IndexOf('\t');
					if (tab < 0)
					{
						throw new InvalidDataException("String table line without a tab: " + line);
					}

					int offset = int.Parse(line.Substring(0, tab), CultureInfo.InvariantCulture);
					strings.Add(offset, Unescape(line.Substring(tab + 1)));
				}
			}

			List<KeyValuePair<int, byte[]>> entries = new List<KeyValuePair<int, byte[]>>();
			int size = 0;
			foreach (KeyValuePair<int, string> pair in strings)
			{
				byte[] encoded = Encode(pair.Value);
				entries.Add(new KeyValuePair<int, byte[]>(pair.Key, encoded));
				size = Math.Max(size, pair.Key + encoded.Length);
			}

			byte[] table = new byte[size];
			for (int i = 0; i < entries.Count; i++)
			{
				int offset = entries[i].Key;
				byte[] encoded = entries[i].Value;
				if (i + 1 < entries.Count && offset + encoded.Length > entries[i + 1].Key)
				{
					throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The string at offset {0} runs past the next offset {1}.", offset, entries[i + 1].Key));
				}

				Buffer.BlockCopy(encoded, 0, table, offset, encoded.Length);
			}

			return table;
		}

		private static byte[] Encode(string text)
		{
			byte[] chars = Encoding.Unicode.GetBytes(text);
			int length = chars.Length;
			byte[] prefix;
			if (length < 0x80)
			{
				prefix = new byte[] { (byte)length };
			}
			else if (length < 0x4000)
			{
				prefix = new byte[] { (byte)(0x80 | (length >> 8)), (byte)length };
			}
			else
			{
				prefix = new byte[] { (byte)(0xC0 | (length >> 24)), (byte)(length >> 16), (byte)(length >> 8), (byte)length };
			}

			byte[] encoded = new byte[prefix.Length + length];
			Buffer.BlockCopy(prefix, 0, encoded, 0, prefix.Length);
			Buffer.BlockCopy(chars, 0, encoded, prefix.Length, length);
			return encoded;
		}

		private static string Unescape(string text)
		{
			StringBuilder builder = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					i++;
					switch (text[i])
					{
						case 't': builder.Append('\t'); break;
						case 'n': builder.Append('\n'); break;
						case 'r': builder.Append('\r'); break;
						case '\\': builder.Append('\\'); break;
						default: builder.Append('\\').Append(text[i]); break;
					}
				}
				else
				{
					builder.Append(c);
				}
			}

			return builder.ToString();
		}
	}
}
