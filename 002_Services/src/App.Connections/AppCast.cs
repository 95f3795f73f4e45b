using System;
using System.Xml.Serialization;

namespace App.Connections
{
	/// <summary>
	/// The update feed of the program (a Sparkle appcast): the versions published, each in an item whose enclosure
	/// gives its version (attribute sparkle:version).
	/// </summary>
	[XmlRoot("appcast")]
	public class AppCast
	{
		public const string SparkleNamespace = "http://www.andymatuschak.org/xml-namespaces/sparkle";

		/// <summary>
		/// The prefixes of the feed's namespaces.
		/// </summary>
		public static XmlSerializerNamespaces XmlSerializerNamespaces { get; set; }

		[XmlElement("item")]
		public UpdatePost[] UpdatePosts { get; set; } = new UpdatePost[0];

		public class UpdatePost
		{
			[XmlElement("enclosure")]
			public UpdateDetail Detail { get; set; } = new UpdateDetail();
		}

		public class UpdateDetail
		{
			[XmlAttribute("version", Namespace = SparkleNamespace)]
			public string VersionText { get; set; }

			[XmlIgnore]
			public Version Version
			{
				get
				{
					Version version;
					return Version.TryParse(VersionText, out version) ? version : new Version(0, 0);
				}
			}
		}
	}
}
