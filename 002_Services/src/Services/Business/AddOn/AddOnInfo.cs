/*
 * Holds one add-on's catalogue entry as an object that can be bound to views and serialized to
 * XML. Each settable property stores its field and then raises PropertyChanged under its own name.
 * Images are stored as raw bytes so they can be serialized. ImageLarge and ImageSmall decode those
 * bytes into ImageResource on first read and cache the result. The DefaultValue attributes match
 * the values the constructor assigns, so XmlSerializer leaves out members that still hold them.
 * XmlIgnore keeps runtime-only state such as InstalledVersion, Status and OwnerID out of the XML.
 */
using App.Connections;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace RemoteDesktopManager.AddOn
{
	public class AddOnInfo : INotifyPropertyChanged
	{
		public enum AddOnStatus
		{
			Unknown,
			Available,
			Installed,
			Outdated,
			Uninstalled
		}

		public enum AddOnType
		{
			Unknown,
			SessionAddOn,
			VpnAddOn,
			ImportAddOn,
			SessionToolAddOn,
			ApplicationToolAddOn,
			DatasourceAddOn,
			DataEntryAddOn,
			CustomAddOn,
			LanguageAddOn
		}

		public enum AddOnVersionStatus
		{
			Default,
			New,
			Updated
		}

		private Guid addOnID;

		private string author;

		private string applicationTag;

		private string authorEmail;

		private bool autoInstall;

		private string binairiesUrl;

		private string changeHistory;

		private string description;

		private string languageID;

		private string fileName;

		private ImageResource imageLarge;

		/// <summary>
		/// This serialized byte form is the source for the cached imageLarge; imageSmallBytes plays
		/// the same role for imageSmall.
		/// </summary>
		private byte[] imageLargeBytes;

		private string imageLargeUrl;

		private ImageResource imageSmall;

		private byte[] imageSmallBytes;

		private string imageSmallUrl;

		private bool isEnterpriseOnly;

		private string lastVersion;

		private DateTime lastVersionDate;

		private string lastVersionDescription;

		private string name;

		private Guid ownerID;

		private string sourcesUrl;

		private string supportUrl;

		private AddOnInfo.AddOnType type;

		private AddOnInfo.AddOnVersionStatus versionStatus;

		private string webSiteUrl;

		public Guid AddOnID
		{
			get
			{
				return this.addOnID;
			}
			set
			{
				this.addOnID = value;
				this.NotifyPropertyChanged("AddOnID");
			}
		}

		[DefaultValue("")]
		public string ApplicationTag
		{
			get
			{
				return this.applicationTag;
			}
			set
			{
				this.applicationTag = value;
				this.NotifyPropertyChanged("ApplicationTag");
			}
		}

		[DefaultValue("")]
		public string Author
		{
			get
			{
				return this.author;
			}
			set
			{
				this.author = value;
				this.NotifyPropertyChanged("Author");
			}
		}

		[DefaultValue("")]
		public string AuthorEmail
		{
			get
			{
				return this.authorEmail;
			}
			set
			{
				this.authorEmail = value;
				this.NotifyPropertyChanged("AuthorEmail");
			}
		}

		/// <summary>
		/// The default here matches the constructor's true, so XmlSerializer writes this element
		/// only when it is false.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoInstall
		{
			get
			{
				return this.autoInstall;
			}
			set
			{
				this.autoInstall = value;
				this.NotifyPropertyChanged("AutoInstall");
			}
		}

		[DefaultValue("")]
		public string BinairiesUrl
		{
			get
			{
				return this.binairiesUrl;
			}
			set
			{
				this.binairiesUrl = value;
				this.NotifyPropertyChanged("BinairiesUrl");
			}
		}

		[DefaultValue("")]
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
				this.NotifyPropertyChanged("Description");
			}
		}

		[DefaultValue("")]
		public string ChangeHistory
		{
			get
			{
				return this.changeHistory;
			}
			set
			{
				this.changeHistory = value;
				this.NotifyPropertyChanged("ChangeHistory");
			}
		}

		[DefaultValue("")]
		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
				this.NotifyPropertyChanged("FileName");
			}
		}

		[XmlIgnore]
		public ImageResource ImageLarge
		{
			get
			{
				// The image is decoded once and kept. When the bytes are null, GetImage returns
				// null, nothing is cached, and the next read tries again.
				if (this.imageLarge == null)
				{
					this.imageLarge = AddOnInfo.GetImage(this.ImageLargeBytes);
				}
				return this.imageLarge;
			}
		}

		public byte[] ImageLargeBytes
		{
			get
			{
				return this.imageLargeBytes;
			}
			set
			{
				// The ImageLarge change is raised as well as ImageLargeBytes because ImageLarge is
				// derived from these bytes.
				this.imageLargeBytes = value;
				this.NotifyPropertyChanged("ImageLargeBytes");
				this.NotifyPropertyChanged("ImageLarge");
			}
		}

		[DefaultValue("")]
		public string ImageLargeUrl
		{
			get
			{
				return this.imageLargeUrl;
			}
			set
			{
				this.imageLargeUrl = value;
				this.NotifyPropertyChanged("ImageLargeUrl");
			}
		}

		[XmlIgnore]
		public ImageResource ImageSmall
		{
			get
			{
				if (this.imageSmall == null)
				{
					this.imageSmall = AddOnInfo.GetImage(this.ImageSmallBytes);
				}
				return this.imageSmall;
			}
		}

		public byte[] ImageSmallBytes
		{
			get
			{
				return this.imageSmallBytes;
			}
			set
			{
				this.imageSmallBytes = value;
				this.NotifyPropertyChanged("ImageSmallBytes");
				this.NotifyPropertyChanged("ImageSmall");
			}
		}

		[DefaultValue("")]
		public string ImageSmallUrl
		{
			get
			{
				return this.imageSmallUrl;
			}
			set
			{
				this.imageSmallUrl = value;
				this.NotifyPropertyChanged("ImageSmallUrl");
			}
		}

		/// <summary>
		/// This auto-property raises no change notification and is never written to XML.
		/// </summary>
		[XmlIgnore]
		public string InstalledVersion
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool IsEnterpriseOnly
		{
			get
			{
				return this.isEnterpriseOnly;
			}
			set
			{
				this.isEnterpriseOnly = value;
				this.NotifyPropertyChanged("IsEnterpriseOnly");
			}
		}

		/// <summary>
		/// "EN" matches the constructor's initial value, so a serialized entry only records the
		/// language when it differs.
		/// </summary>
		[DefaultValue("EN")]
		public string LanguageID
		{
			get
			{
				return this.languageID;
			}
			set
			{
				this.languageID = value;
				this.NotifyPropertyChanged("LanguageID");
			}
		}

		[DefaultValue("")]
		public string LastVersion
		{
			get
			{
				return this.lastVersion;
			}
			set
			{
				this.lastVersion = value;
				this.NotifyPropertyChanged("LastVersion");
			}
		}

		public DateTime LastVersionDate
		{
			get
			{
				return this.lastVersionDate;
			}
			set
			{
				this.lastVersionDate = value;
				this.NotifyPropertyChanged("LastVersionDate");
			}
		}

		/// <summary>
		/// This is read-only, so XmlSerializer skips it. It uses the current culture's short date
		/// format. An unset LastVersionDate formats DateTime.MinValue.
		/// </summary>
		[XmlIgnore]
		public string LastVersionDateStr
		{
			get
			{
				return this.lastVersionDate.ToShortDateString();
			}
		}

		[DefaultValue("")]
		public string LastVersionDescription
		{
			get
			{
				return this.lastVersionDescription;
			}
			set
			{
				this.lastVersionDescription = value;
				this.NotifyPropertyChanged("LastVersionDescription");
			}
		}

		[DefaultValue("")]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
				this.NotifyPropertyChanged("Name");
			}
		}

		/// <summary>
		/// The value is not serialized but still notifies, so bindings see changes made at runtime.
		/// </summary>
		[XmlIgnore]
		public Guid OwnerID
		{
			get
			{
				return this.ownerID;
			}
			set
			{
				this.ownerID = value;
				this.NotifyPropertyChanged("OwnerID");
			}
		}

		[DefaultValue("")]
		public string SourcesUrl
		{
			get
			{
				return this.sourcesUrl;
			}
			set
			{
				this.sourcesUrl = value;
				this.NotifyPropertyChanged("SourcesUrl");
			}
		}

		[XmlIgnore]
		public AddOnInfo.AddOnStatus Status
		{
			get;
			set;
		}

		public string StatusDescription
		{
			get
			{
				return string.Empty;
			}
		}

		[DefaultValue("")]
		public string SupportUrl
		{
			get
			{
				return this.supportUrl;
			}
			set
			{
				this.supportUrl = value;
				this.NotifyPropertyChanged("SupportUrl");
			}
		}

		/// <summary>
		/// Builds a page name by trimming the name and removing the spaces inside it. For example,
		/// " My Add On " gives "MyAddOn.html", and an empty name gives ".html". Only space
		/// characters are removed.
		/// </summary>
		public string TrackPageView
		{
			get
			{
				return this.Name.Trim().Replace(" ", string.Empty) + ".html";
			}
		}

		public AddOnInfo.AddOnType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
				this.NotifyPropertyChanged("Type");
			}
		}

		public string TypeDescription
		{
			get
			{
				return string.Empty;
			}
		}

		public AddOnInfo.AddOnVersionStatus VersionStatus
		{
			get
			{
				return this.versionStatus;
			}
			set
			{
				this.versionStatus = value;
				this.NotifyPropertyChanged("VersionStatus");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Strings start as empty rather than null. This matches the DefaultValue("") attributes
		/// and lets TrackPageView trim Name without a null check.
		/// </summary>
		public AddOnInfo()
		{
			this.binairiesUrl = string.Empty;
			this.author = string.Empty;
			this.autoInstall = true;
			this.isEnterpriseOnly = false;
			this.applicationTag = string.Empty;
			this.authorEmail = string.Empty;
			this.supportUrl = string.Empty;
			this.description = string.Empty;
			this.fileName = string.Empty;
			this.lastVersion = string.Empty;
			this.lastVersionDescription = string.Empty;
			this.changeHistory = string.Empty;
			this.languageID = "EN";
			this.InstalledVersion = string.Empty;
			this.name = string.Empty;
			this.sourcesUrl = string.Empty;
			this.webSiteUrl = string.Empty;
			this.imageLargeUrl = string.Empty;
			this.imageSmallUrl = string.Empty;
		}

		/// <summary>
		/// Wraps the bytes in a MemoryStream for ImageLoader2. Null bytes give a null image.
		/// </summary>
		private static ImageResource GetImage(byte[] bytes)
		{
			if (bytes != null)
			{
				return ImageLoader2.FromStream(new MemoryStream(bytes));
			}
			return null;
		}

		/// <summary>
		/// With no subscribers, the setters simply store the value.
		/// </summary>
		protected void NotifyPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}
	}
}
