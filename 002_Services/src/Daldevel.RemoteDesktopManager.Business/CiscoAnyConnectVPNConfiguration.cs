using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of the Cisco AnyConnect VPN add-on, kept as XML in the entry.
	/// </summary>
	[Serializable]
	public class CiscoAnyConnectVPNConfiguration
	{
		private static XmlSerializer serializer;

		public CiscoAnyConnectVPNConfiguration()
		{
			ConnectionTimeout = 30;
			Domain = string.Empty;
			Group = string.Empty;
			Host = string.Empty;
			Password = string.Empty;
			UserName = string.Empty;
		}

		/// <summary>Seconds to wait for the Cisco AnyConnect window to connect.</summary>
		[DefaultValue(30)]
		public int ConnectionTimeout { get; set; }

		[DefaultValue("")]
		public string Domain { get; set; }

		/// <summary>The connection group (profile) to choose in Cisco AnyConnect.</summary>
		[DefaultValue("")]
		public string Group { get; set; }

		/// <summary>The VPN server.</summary>
		[DefaultValue("")]
		public string Host { get; set; }

		[DefaultValue("")]
		public string Password { get; set; }

		[DefaultValue("")]
		public string UserName { get; set; }

		private static XmlSerializer Serializer
		{
			get
			{
				if (serializer == null)
				{
					serializer = new XmlSerializer(typeof(CiscoAnyConnectVPNConfiguration));
				}

				return serializer;
			}
		}

		/// <summary>Reads the settings from their XML text; empty text gives the default settings.</summary>
		public static CiscoAnyConnectVPNConfiguration FromXml(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return new CiscoAnyConnectVPNConfiguration();
			}

			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
			using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				return (CiscoAnyConnectVPNConfiguration)Serializer.Deserialize(reader);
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
