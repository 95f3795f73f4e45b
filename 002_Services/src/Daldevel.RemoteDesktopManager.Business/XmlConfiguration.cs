using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the add-on settings that an entry keeps as an XML text: reads and writes them with the XmlSerializer.
	/// </summary>
	[Serializable]
	public abstract class XmlConfiguration<T> where T : XmlConfiguration<T>, new()
	{
		private static XmlSerializer serializer;

		private static XmlSerializer Serializer
		{
			get
			{
				if (serializer == null)
				{
					serializer = new XmlSerializer(typeof(T));
				}

				return serializer;
			}
		}

		/// <summary>Reads the settings from their XML text; empty text gives the default settings.</summary>
		public static T FromXml(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return new T();
			}

			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
			using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				return (T)Serializer.Deserialize(reader);
			}
		}

		public string ToXml()
		{
			using (var stream = new MemoryStream())
			{
				Serializer.Serialize(stream, this);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}
	}
}
