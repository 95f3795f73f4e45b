using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Daldevel.Utils
{
	/// <summary>
	/// General string helpers: null handling, quoting, separators, secure strings, hex, HTML/XML encoding.
	/// </summary>
	public static class StringUtils
	{
		#region Null and comparison

		public static string NullToEmpty(string value)
		{
			return value ?? string.Empty;
		}

		/// <summary>
		/// The text before the first separator (all of it when there is none), e.g. the user of "user@server".
		/// </summary>
		public static string TrimAfter(string value, string separator, bool ignoreCase)
		{
			if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(separator))
			{
				return value;
			}

			int index = value.IndexOf(separator, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
			return index < 0 ? value : value.Substring(0, index);
		}

		public static bool IsNullOrEmpty(this SecureString value)
		{
			return value == null || value.Length == 0;
		}

		/// <summary>
		/// True when the text is null, empty or only white space.
		/// </summary>
		public static bool IsNullOrEmptyTrim(this string value)
		{
			return value == null || value.Trim().Length == 0;
		}

		public static bool AreCaseInsensitiveEquals(string first, string second)
		{
			return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region Secure strings

		/// <summary>
		/// A new, empty and read-only secure string.
		/// </summary>
		public static SecureString EmptySecureString
		{
			get
			{
				SecureString value = new SecureString();
				value.MakeReadOnly();
				return value;
			}
		}

		public static SecureString ToSecureString(this string value)
		{
			SecureString result = new SecureString();
			if (!string.IsNullOrEmpty(value))
			{
				foreach (char c in value)
				{
					result.AppendChar(c);
				}
			}

			result.MakeReadOnly();
			return result;
		}

		/// <summary>
		/// Returns the clear text of a secure string (null for a null secure string).
		/// </summary>
		public static string FromSecureString(this SecureString value)
		{
			if (value == null)
			{
				return null;
			}

			if (value.Length == 0)
			{
				return string.Empty;
			}

			IntPtr pointer = IntPtr.Zero;
			try
			{
				pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
				return Marshal.PtrToStringUni(pointer, value.Length);
			}
			finally
			{
				if (pointer != IntPtr.Zero)
				{
					Marshal.ZeroFreeGlobalAllocUnicode(pointer);
				}
			}
		}

		public static string SecureStringToString(SecureString value)
		{
			return FromSecureString(value);
		}

		#endregion

		#region Guids

		public static bool IsGuid(this string value)
		{
			Guid guid;
			return !string.IsNullOrEmpty(value) && Guid.TryParse(value.Trim(), out guid);
		}

		/// <summary>
		/// Converts a Guid, a string or a byte array to a Guid; anything else (null, DBNull, bad text) gives Guid.Empty.
		/// </summary>
		public static Guid ToGuid(this object value)
		{
			if (value == null || value is DBNull)
			{
				return Guid.Empty;
			}

			if (value is Guid)
			{
				return (Guid)value;
			}

			byte[] bytes = value as byte[];
			if (bytes != null)
			{
				return bytes.Length == 16 ? new Guid(bytes) : Guid.Empty;
			}

			Guid result;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			if (!string.IsNullOrEmpty(text) && Guid.TryParse(text.Trim(), out result))
			{
				return result;
			}

			return Guid.Empty;
		}

		#endregion

		#region Quotes, separators and lines

		public static string RemoveQuotes(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			string result = value.Trim();
			if (result.Length >= 2)
			{
				char first = result[0];
				char last = result[result.Length - 1];
				if ((first == '"' && last == '"') || (first == '\'' && last == '\''))
				{
					return result.Substring(1, result.Length - 2);
				}
			}

			return result.Trim('"');
		}

		/// <summary>
		/// Appends a trailing separator when the text does not end with one. The separator is the last one the
		/// text already uses; a rooted path without one takes the system separator, and a bare name takes the
		/// backslash that separates folder (group) names.
		/// </summary>
		public static string EnsureTraillingSlash(string path)
		{
			if (path == null)
			{
				return null;
			}

			if (path.EndsWith("/", StringComparison.Ordinal) || path.EndsWith("\\", StringComparison.Ordinal))
			{
				return path;
			}

			int lastSlash = path.LastIndexOf('/');
			int lastBackslash = path.LastIndexOf('\\');
			char separator;
			if (lastSlash < 0 && lastBackslash < 0)
			{
				separator = path.Length > 0 && Path.IsPathRooted(path) ? Path.DirectorySeparatorChar : '\\';
			}
			else
			{
				separator = lastSlash > lastBackslash ? '/' : '\\';
			}

			return path + separator;
		}

		public static string RemoveTraillingSlash(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return path;
			}

			string result = path.TrimEnd('\\', '/');
			if (result.Length == 0)
			{
				// Keep a lone root separator.
				return path.Substring(0, 1);
			}

			return result;
		}

		public static string EnsureTraillingString(string value, string suffix)
		{
			value = NullToEmpty(value);
			if (string.IsNullOrEmpty(suffix) || value.EndsWith(suffix, StringComparison.Ordinal))
			{
				return value;
			}

			return value + suffix;
		}

		/// <summary>
		/// Replaces the first occurrence of oldValue only.
		/// </summary>
		public static string ReplaceFirst(this string value, string oldValue, string newValue)
		{
			int index = value.IndexOf(oldValue, StringComparison.Ordinal);
			if (index < 0)
			{
				return value;
			}

			return value.Substring(0, index) + newValue + value.Substring(index + oldValue.Length);
		}

		public static string[] SplitLines(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return new string[0];
			}

			return text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		}

		public static string FirstLine(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return NullToEmpty(text);
			}

			return SplitLines(text)[0];
		}

		/// <summary>
		/// Joins the text of the values with the separator.
		/// </summary>
		public static string Concat<T>(T[] values, string separator)
		{
			if (values == null || values.Length == 0)
			{
				return string.Empty;
			}

			return string.Join(NullToEmpty(separator), values);
		}

		/// <summary>
		/// Joins the text of the items of an array of any element type with the separator.
		/// </summary>
		public static string Concat(Array values, string separator)
		{
			if (values == null || values.Length == 0)
			{
				return string.Empty;
			}

			List<string> texts = new List<string>();
			foreach (object value in values)
			{
				texts.Add(Convert.ToString(value));
			}

			return string.Join(NullToEmpty(separator), texts.ToArray());
		}

		public static string Reverse(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			char[] chars = value.ToCharArray();
			Array.Reverse(chars);
			return new string(chars);
		}

		#endregion

		#region Bytes, hex and base 64

		/// <summary>
		/// Decodes text bytes, honouring a byte order mark (UTF-8 otherwise).
		/// </summary>
		public static string FromBytes(byte[] data)
		{
			if (data == null)
			{
				return null;
			}

			using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
			{
				return reader.ReadToEnd();
			}
		}

		public static string ByteArrayToHexString(byte[] data)
		{
			if (data == null)
			{
				return string.Empty;
			}

			StringBuilder builder = new StringBuilder(data.Length * 2);
			foreach (byte b in data)
			{
				builder.Append(b.ToString("x2", CultureInfo.InvariantCulture));
			}

			return builder.ToString();
		}

		/// <summary>
		/// The bytes of the id (Guid.ToByteArray) as hexadecimal text.
		/// </summary>
		public static string ToHexString(Guid id)
		{
			return ByteArrayToHexString(id.ToByteArray());
		}

		/// <summary>
		/// The bytes written as hexadecimal text (two digits a byte).
		/// </summary>
		public static byte[] HexStringToByteArray(string hex)
		{
			byte[] data = new byte[hex.Length / 2];
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}

			return data;
		}

		public static string EncodeBase64(byte[] data)
		{
			return Convert.ToBase64String(data);
		}

		public static byte[] DecodeBase64(string text)
		{
			return Convert.FromBase64String(text);
		}

		/// <summary>
		/// A stable 32-bit hash of the text (FNV-1a over its UTF-16 code units): the same in every process and
		/// run, unlike string.GetHashCode, so it can be stored and compared later.
		/// </summary>
		public static int GetHashCode32(string value)
		{
			if (value == null)
			{
				return 0;
			}

			unchecked
			{
				uint hash = 2166136261;
				foreach (char c in value)
				{
					hash ^= (byte)c;
					hash *= 16777619;
					hash ^= (byte)(c >> 8);
					hash *= 16777619;
				}

				return (int)hash;
			}
		}

		#endregion

		#region Formatting and encoding

		/// <summary>
		/// Formats a size given in kilobytes as KB, MB or GB.
		/// </summary>
		public static string FormatKiloByteToString(long kiloBytes)
		{
			if (kiloBytes < 1024)
			{
				return string.Format(CultureInfo.CurrentCulture, "{0} KB", kiloBytes);
			}

			double megaBytes = kiloBytes / 1024d;
			if (megaBytes < 1024)
			{
				return string.Format(CultureInfo.CurrentCulture, "{0:0.##} MB", megaBytes);
			}

			return string.Format(CultureInfo.CurrentCulture, "{0:0.##} GB", megaBytes / 1024d);
		}

		public static string XmlEncode(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return NullToEmpty(value);
			}

			return SecurityElement.Escape(value);
		}

		/// <summary>
		/// HTML-encodes plain text and turns its line breaks into &lt;br /&gt;.
		/// </summary>
		public static string StringToHtml(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return NullToEmpty(text);
			}

			string encoded = WebUtility.HtmlEncode(text);
			return encoded.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "<br />" + Environment.NewLine);
		}

		#endregion
	}
}
