using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace App.Connections
{
	/// <summary>
	/// XML serialization of objects with System.Xml.Serialization.XmlSerializer (e.g. an array of entries is
	/// written as &lt;ArrayOfConnection&gt;). Text is UTF-8, indented, without the xsi/xsd namespace declarations.
	/// The methods that take ignoreErrors return null (default) instead of throwing when it is true.
	/// </summary>
	public static class Serializer
	{
		private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();
		private static readonly object serializersLock = new object();

		#region Serializers

		/// <summary>
		/// The (cached) XmlSerializer of a type.
		/// </summary>
		public static XmlSerializer GetXmlSerializer(Type type)
		{
			return GetSerializer(type, null);
		}

		/// <summary>
		/// The XmlSerializer of a type; cached when there are no attribute overrides.
		/// </summary>
		public static XmlSerializer GetSerializer(Type type, XmlAttributeOverrides overrides)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			if (overrides != null)
			{
				return new XmlSerializer(type, overrides);
			}

			lock (serializersLock)
			{
				XmlSerializer serializer;
				if (!serializers.TryGetValue(type, out serializer))
				{
					serializer = new XmlSerializer(type);
					serializers[type] = serializer;
				}

				return serializer;
			}
		}

		#endregion

		#region Serialize

		/// <summary>
		/// The object as XML text (null for null).
		/// </summary>
		public static string Serialize(object value)
		{
			byte[] data = SerializeToBytes(value);
			return data == null ? null : new UTF8Encoding(false).GetString(data);
		}

		public static string SerializeToXml(object value)
		{
			return Serialize(value);
		}

		public static string SerializeObject(object value)
		{
			return Serialize(value);
		}

		/// <summary>
		/// The object as UTF-8 XML bytes, without byte order mark (null for null).
		/// </summary>
		public static byte[] SerializeToBytes(object value)
		{
			if (value == null)
			{
				return null;
			}

			using (MemoryStream stream = new MemoryStream())
			{
				Write(stream, value);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Writes the object as XML to the file, creating its folder when needed.
		/// </summary>
		public static void SerializeToFile(string fileName, object value)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException("fileName");
			}

			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
			if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				Write(stream, value);
			}
		}

		private static void Write(Stream stream, object value)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			settings.Indent = true;
			XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
			namespaces.Add(string.Empty, string.Empty);
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				GetXmlSerializer(value.GetType()).Serialize(writer, value, namespaces);
			}
		}

		#endregion

		#region Deserialize

		/// <summary>
		/// Reads an object of type T from XML text; throws when the text cannot be read.
		/// </summary>
		public static T Deserialize<T>(string xml)
		{
			return Deserialize<T>(xml, false);
		}

		public static T Deserialize<T>(string xml, bool ignoreErrors)
		{
			object result = Deserialize(xml, typeof(T), ignoreErrors, null);
			return result == null ? default(T) : (T)result;
		}

		/// <summary>
		/// Reads an object from XML text or, when the text is not XML, from the file it names.
		/// Returns null when neither can be read.
		/// </summary>
		public static object Deserialize(string xmlOrFileName, Type type)
		{
			if (!IsXml(xmlOrFileName) && !string.IsNullOrEmpty(xmlOrFileName) && File.Exists(xmlOrFileName))
			{
				return DeserializeFromFile(xmlOrFileName, type, true);
			}

			return Deserialize(xmlOrFileName, type, true, null);
		}

		/// <summary>
		/// Reads an object of the type from XML text (null for empty text).
		/// </summary>
		public static object Deserialize(string xml, Type type, bool ignoreErrors, XmlAttributeOverrides overrides)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}

			try
			{
				using (StringReader textReader = new StringReader(xml.TrimStart('\uFEFF', ' ', '\t', '\r', '\n', '\0')))
				using (XmlReader reader = XmlReader.Create(textReader, CreateReaderSettings()))
				{
					return GetSerializer(type, overrides).Deserialize(reader);
				}
			}
			catch (Exception ex)
			{
				if (!ignoreErrors)
				{
					if (ex is InvalidOperationException)
					{
						throw new DeserializationException(ex.Message, ex);
					}

					throw;
				}

				Trace.WriteLine(string.Format("Unable to deserialize {0}: {1}", type.Name, ex.GetBaseException().Message));
				return null;
			}
		}

		/// <summary>
		/// Reads an object of the type from XML bytes (encoding taken from a byte order mark, UTF-8 otherwise).
		/// </summary>
		public static object Deserialize(byte[] data, Type type, bool ignoreErrors)
		{
			if (data == null || data.Length == 0)
			{
				return null;
			}

			string xml;
			using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
			{
				xml = reader.ReadToEnd();
			}

			return Deserialize(xml, type, ignoreErrors, null);
		}

		public static T DeserializeFromFile<T>(string fileName, bool ignoreErrors)
		{
			object result = DeserializeFromFile(fileName, typeof(T), ignoreErrors);
			return result == null ? default(T) : (T)result;
		}

		/// <summary>
		/// Reads an object of the type from an XML file; throws when the file cannot be read.
		/// </summary>
		public static object DeserializeFromFile(string fileName, Type type)
		{
			return DeserializeFromFile(fileName, type, false);
		}

		private static object DeserializeFromFile(string fileName, Type type, bool ignoreErrors)
		{
			try
			{
				return Deserialize(File.ReadAllBytes(fileName), type, ignoreErrors);
			}
			catch (Exception ex)
			{
				if (!ignoreErrors)
				{
					throw;
				}

				Trace.WriteLine(string.Format("Unable to read {0}: {1}", fileName, ex.Message));
				return null;
			}
		}

		private static XmlReaderSettings CreateReaderSettings()
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			settings.IgnoreComments = true;
			return settings;
		}

		#endregion

		#region Text checks

		/// <summary>
		/// True when the text (after blanks and a byte order mark) starts with an XML element or declaration.
		/// </summary>
		public static bool IsXml(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}

			string trimmed = text.TrimStart('\uFEFF', ' ', '\t', '\r', '\n', '\0');
			return trimmed.Length > 1 && trimmed[0] == '<' && (char.IsLetter(trimmed[1]) || trimmed[1] == '?' || trimmed[1] == '_' || trimmed[1] == '!');
		}

		/// <summary>
		/// The stored text of an entry's data: data that was stored GZip-compressed in base 64 is expanded;
		/// other text is returned without a byte order mark and surrounding blanks.
		/// </summary>
		public static string DecodeData(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return data;
			}

			string trimmed = data.Trim().TrimStart('\uFEFF');
			// "H4sI" is the base 64 form of the GZip header bytes 1F 8B 08.
			if (trimmed.StartsWith("H4sI", StringComparison.Ordinal))
			{
				try
				{
					using (MemoryStream compressed = new MemoryStream(Convert.FromBase64String(trimmed)))
					using (GZipStream gzip = new GZipStream(compressed, CompressionMode.Decompress))
					using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8, true))
					{
						return reader.ReadToEnd();
					}
				}
				catch (FormatException)
				{
				}
				catch (InvalidDataException)
				{
				}
			}

			return trimmed;
		}

		#endregion
	}
}
