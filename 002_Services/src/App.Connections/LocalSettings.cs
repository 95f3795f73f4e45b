using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace App.Connections
{
	/// <summary>
	/// The settings of this machine (AppConfig.LocalSettings): the installation id and the files to delete
	/// at the next start. Saved in the local settings file that AppPaths names.
	/// </summary>
	[Serializable]
	[XmlRoot("LocalSettings")]
	public class LocalSettings
	{
		public LocalSettings()
		{
			UUID = Guid.NewGuid().ToString();
			FilesToDeleteAtNextStartUp = new List<string>();
		}

		/// <summary>
		/// Id of this installation.
		/// </summary>
		public string UUID { get; set; }

		/// <summary>
		/// The installation id was sent with the registration of the free edition.
		/// </summary>
		public bool UUIDRegistered { get; set; }

		public List<string> FilesToDeleteAtNextStartUp { get; set; }

		[XmlIgnore]
		public string[] FilesToDeleteAtNextStartUpArray
		{
			get { return FilesToDeleteAtNextStartUp.ToArray(); }
		}

		internal void Normalize()
		{
			if (string.IsNullOrEmpty(UUID))
			{
				UUID = Guid.NewGuid().ToString();
			}

			FilesToDeleteAtNextStartUp = FilesToDeleteAtNextStartUp ?? new List<string>();
		}
	}
}
