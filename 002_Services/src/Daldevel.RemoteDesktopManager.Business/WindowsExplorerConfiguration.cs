using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of the Windows Explorer session add-on, kept as XML in the entry.
	/// </summary>
	[Serializable]
	public class WindowsExplorerConfiguration
	{
		private static XmlSerializer serializer;

		public WindowsExplorerConfiguration()
		{
			Domain = string.Empty;
			Folder = string.Empty;
			Password = string.Empty;
			UserName = string.Empty;
		}

		[DefaultValue("")]
		public string Domain { get; set; }

		/// <summary>The folder to open.</summary>
		[DefaultValue("")]
		public string Folder { get; set; }

		[DefaultValue("")]
		public string Password { get; set; }

		/// <summary>Opens the folder of a remote machine rather than a local or network folder.</summary>
		[DefaultValue(false)]
		public bool UseRemote { get; set; }

		[DefaultValue("")]
		public string UserName { get; set; }

		/// <summary>The host of the session: the folder it opens.</summary>
		[XmlIgnore]
		public string Host
		{
			get { return Folder; }
		}

		private static XmlSerializer Serializer
		{
			get
			{
				if (serializer == null)
				{
					serializer = new XmlSerializer(typeof(WindowsExplorerConfiguration));
				}

				return serializer;
			}
		}

		/// <summary>Reads the settings from their XML text; empty text gives the default settings.</summary>
		public static WindowsExplorerConfiguration FromXml(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return new WindowsExplorerConfiguration();
			}

			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
			using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				return (WindowsExplorerConfiguration)Serializer.Deserialize(reader);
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
