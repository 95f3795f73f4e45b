using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of the SecureCRT session add-on, kept as XML in the entry.
	/// </summary>
	[Serializable]
	public class SecureCRTConfiguration
	{
		private static XmlSerializer serializer;

		public SecureCRTConfiguration()
		{
			OtherParameters = string.Empty;
			Password = string.Empty;
			SessionName = string.Empty;
			SharedSessionsDirectory = string.Empty;
			UserName = string.Empty;
		}

		/// <summary>Opens the session in a new tab of a running SecureCRT.</summary>
		[DefaultValue(false)]
		public bool NewTab { get; set; }

		/// <summary>More command-line arguments for SecureCRT.</summary>
		[DefaultValue("")]
		public string OtherParameters { get; set; }

		[DefaultValue("")]
		public string Password { get; set; }

		/// <summary>The SecureCRT session to open.</summary>
		[DefaultValue("")]
		public string SessionName { get; set; }

		/// <summary>The SecureCRT configuration folder that holds the sessions; empty for the user's own.</summary>
		[DefaultValue("")]
		public string SharedSessionsDirectory { get; set; }

		[DefaultValue("")]
		public string UserName { get; set; }

		private static XmlSerializer Serializer
		{
			get
			{
				if (serializer == null)
				{
					serializer = new XmlSerializer(typeof(SecureCRTConfiguration));
				}

				return serializer;
			}
		}

		/// <summary>Reads the settings from their XML text; empty text gives the default settings.</summary>
		public static SecureCRTConfiguration FromXml(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return new SecureCRTConfiguration();
			}

			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
			using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				return (SecureCRTConfiguration)Serializer.Deserialize(reader);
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
