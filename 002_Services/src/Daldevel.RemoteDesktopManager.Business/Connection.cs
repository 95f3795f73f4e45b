using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using App.Connections;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One entry of a data source: a session (RDP, VNC, web, SSH...), a folder, a credential, a data entry,
	/// a document, a contact... Entries files hold them as &lt;ArrayOfConnection&gt;&lt;Connection&gt;...&lt;/Connection&gt;&lt;/ArrayOfConnection&gt;,
	/// one element per property.
	/// </summary>
	[Serializable]
	public class Connection : IDisposable
	{
		#region Constants

		/// <summary>Separator of the folders in <see cref="Group"/> when an entry stands in several folders.</summary>
		public const char GroupSeparator = ';';

		#endregion

		#region Fields

		private static XmlSerializer serializer;
		private static readonly object serializerLock = new object();

		private Connection[] children = new Connection[0];
		private string groupMain;
		private WebBrowserConnection web;

		#endregion

		#region Constructors

		public Connection()
		{
			ID = Guid.NewGuid();
			ConnectionType = ConnectionType.RDPConfigured;
			CreationDateTime = DateTime.Now;
			Web = new WebBrowserConnection();
		}

		#endregion

		#region Identity

		public Guid ID { get; set; }

		public ConnectionType ConnectionType { get; set; }

		/// <summary>Sub type of the entry (add-on id, sub kind...).</summary>
		public string ConnectionSubType { get; set; } = string.Empty;

		/// <summary>Id of the data source the entry was loaded from.</summary>
		public Guid DataSourceID { get; set; }

		public string Name { get; set; } = string.Empty;

		/// <summary>Folder path of the entry ("Folder\Sub folder"); several folders are separated by ';'.</summary>
		public string Group { get; set; } = string.Empty;

		public string Description { get; set; } = string.Empty;

		public string DescriptionRtf { get; set; } = string.Empty;

		public string DescriptionUrl { get; set; } = string.Empty;

		public DescriptionMode DescriptionMode { get; set; }

		/// <summary>Name of the image shown for the entry; empty for the image of its type.</summary>
		public string Image { get; set; } = string.Empty;

		public int SortPriority { get; set; }

		public string Status { get; set; } = string.Empty;

		public string TabTitle { get; set; } = string.Empty;

		public string GroupTab { get; set; } = string.Empty;

		#endregion

		#region Audit

		public string CreatedBy { get; set; } = string.Empty;

		public DateTime? CreationDateTime { get; set; }

		public string UpdatedBy { get; set; } = string.Empty;

		public DateTime? UpdateDateTime { get; set; }

		#endregion

		#region Templates

		public bool SharedTemplate { get; set; }

		public bool LocalTemplate { get; set; }

		public string TemplateName { get; set; } = string.Empty;

		/// <summary>Name of the security group given to the entries created from this template.</summary>
		public string TemplateSecurityGroup { get; set; } = string.Empty;

		/// <summary>Id of the template this entry was created from.</summary>
		public string TemplateSourceID { get; set; } = string.Empty;

		[XmlIgnore]
		public bool IsTemplate
		{
			get { return SharedTemplate || LocalTemplate; }
		}

		#endregion

		#region Security

		public Guid SecurityGroup { get; set; }

		public bool SecurityGroupInherited { get; set; }

		public SecurityConnection Security { get; set; } = new SecurityConnection();

		/// <summary>The entry comes from the user's private vault.</summary>
		public bool IsPrivate { get; set; }

		public bool IsAvailableInPasswordVault { get; set; } = true;

		/// <summary>The entry is shown among the favorites of every user.</summary>
		public bool IncludeInFavorite { get; set; }

		public bool AllowPasswordVariable { get; set; }

		/// <summary>A folder entry that hides its content from the users outside its security group.</summary>
		[XmlIgnore]
		public bool IsSecureGroup
		{
			get { return ConnectionType == ConnectionType.Group && SecurityGroup != Guid.Empty; }
		}

		#endregion

		#region Host and credentials

		/// <summary>Host name or address, without the port.</summary>
		public string Host { get; set; } = string.Empty;

		/// <summary>Port of the host; 0 for the default port of the entry type.</summary>
		public int HostPort { get; set; }

		public string HostUserName { get; set; } = string.Empty;

		public string HostPassword { get; set; } = string.Empty;

		public string HostDomain { get; set; } = string.Empty;

		public ConnectionUserNameFormat UserNameFormat { get; set; }

		/// <summary>Id of the credential entry this entry uses; empty when it holds its own credentials.</summary>
		public string CredentialConnectionID { get; set; } = string.Empty;

		/// <summary>Id of the personal credential entry this entry uses.</summary>
		public string PersonalConnectionID { get; set; } = string.Empty;

		/// <summary>Id of the entry whose private key this entry uses; empty when it holds its own key.</summary>
		public string PrivateKeyConnectionID { get; set; } = string.Empty;

		public bool PromptCredentials { get; set; }

		public bool DomainHostOverride { get; set; }

		public DomainOverrideType DomainOverrideType { get; set; }

		public string[] AlternateHostList { get; set; } = new string[0];

		public AlternateHostMode AlternateHostMode { get; set; }

		/// <summary>Open the VPN before trying the alternate hosts.</summary>
		public bool AlternalteHostVPNBefore { get; set; }

		/// <summary>The previous password, kept when the password changes.</summary>
		public string OldPassword { get; set; } = string.Empty;

		/// <summary>Password shown in clear to the users allowed to see it (filled from the data source settings).</summary>
		[XmlIgnore]
		public string ClearTextPassword { get; set; } = string.Empty;

		/// <summary>Host and port as "host:port" (the host alone when no port is set).</summary>
		[XmlIgnore]
		public string HostWithPort
		{
			get
			{
				if (HostPort > 0 && !string.IsNullOrEmpty(Host))
				{
					string host = Host;
					if (host.IndexOf(':') >= 0 && !host.StartsWith("[", StringComparison.Ordinal))
					{
						host = "[" + host + "]";
					}
					return host + ":" + HostPort.ToString(CultureInfo.InvariantCulture);
				}
				return Host;
			}
			set
			{
				string host;
				int port;
				if (SplitHostAndPort(value, out host, out port))
				{
					Host = host;
					HostPort = port;
				}
				else
				{
					Host = value ?? string.Empty;
				}
			}
		}

		/// <summary>The full host as typed by the user (same as <see cref="HostWithPort"/>).</summary>
		[XmlIgnore]
		public string HostFull
		{
			get { return HostWithPort; }
			set { HostWithPort = value; }
		}

		/// <summary>IP address of the host: the host itself when it is an address, else its first resolved address.</summary>
		[XmlIgnore]
		public string HostIP
		{
			get
			{
				if (string.IsNullOrEmpty(Host))
				{
					return string.Empty;
				}
				IPAddress address = HostUtilities.ResolveAddress(Host);
				return address == null ? string.Empty : address.ToString();
			}
		}

		#endregion

		#region Display

		public ConnectionDisplayMode DisplayMode { get; set; }

		public int DisplayMonitor { get; set; }

		/// <summary>The entry opens embedded in a tab.</summary>
		[XmlIgnore]
		public bool OpenEmbedded
		{
			get { return DisplayMode == ConnectionDisplayMode.Embedded; }
			set
			{
				if (value)
				{
					DisplayMode = ConnectionDisplayMode.Embedded;
				}
				else if (DisplayMode == ConnectionDisplayMode.Embedded)
				{
					DisplayMode = ConnectionDisplayMode.Default;
				}
			}
		}

		public bool DesktopComposition { get; set; }

		public bool UsesSerialPorts { get; set; }

		public WebBrowserApplication WebBrowserApplication { get; set; }

		public string WebBrowserUrl { get; set; } = string.Empty;

		public string CommandLineWorkingDirectory { get; set; } = string.Empty;

		public int SubMode { get; set; }

		/// <summary>Leave the entry out of the opened sessions list.</summary>
		public bool ExludeFromOpenedSession { get; set; }

		/// <summary>Switch the data source offline once the entry is open.</summary>
		public bool GoOfflineOnConnect { get; set; }

		/// <summary>Name of the remote application of a RemoteApp entry.</summary>
		[XmlIgnore]
		public string RemoteAppName
		{
			get { return RDP.RemoteApplicationProgram; }
		}

		/// <summary>Name of the VPN of the entry (the entry's own name when the VPN has none).</summary>
		[XmlIgnore]
		public string VPNName
		{
			get { return string.IsNullOrEmpty(VPN.Name) ? NameExpanded : VPN.Name; }
		}

		#endregion

		#region Settings objects

		public ConnectionMetaInformation MetaInformation { get; set; } = new ConnectionMetaInformation();

		public RDPConnection RDP { get; set; } = new RDPConnection();

		public VPNConnection VPN { get; set; } = new VPNConnection();

		public PuttyConnection Putty { get; set; } = new PuttyConnection();

		public TerminalConnection Terminal { get; set; } = new TerminalConnection();

		public VNCConnection VNC { get; set; } = new VNCConnection();

		public FtpConnection Ftp { get; set; } = new FtpConnection();

		public LogMeInConnection LogMeIn { get; set; } = new LogMeInConnection();

		public CommandLineConnection Cmd { get; set; } = new CommandLineConnection();

		public EventsConnection Events { get; set; } = new EventsConnection();

		public ToolConnection Tools { get; set; } = new ToolConnection();

		public GroupConnection GroupDetails { get; set; } = new GroupConnection();

		public CredentialsConnection Credentials { get; set; } = new CredentialsConnection();

		public DataEntryConnection DataEntry { get; set; } = new DataEntryConnection();

		public DocumentConnection Document { get; set; } = new DocumentConnection();

		public JumpConnection Jump { get; set; } = new JumpConnection();

		public WebBrowserConnection Web
		{
			get { return web; }
			set
			{
				web = value ?? new WebBrowserConnection();
				web.Owner = this;
			}
		}

		/// <summary>Settings of the session add-on of an AddOn entry: the add-on's parameters (its XML).</summary>
		public string AddOnParameters { get; set; } = string.Empty;

		public IntelConnection Intel { get; set; } = new IntelConnection();

		/// <summary>Data source wide settings, held by the settings entry of a data source.</summary>
		public RootConnection Root { get; set; } = new RootConnection();

		[XmlIgnore]
		public JumpType JumpType
		{
			get { return Jump.JumpType; }
			set { Jump.JumpType = value; }
		}

		#endregion

		#region Data source state

		public IntelligentCacheAction IntelligentCacheAction { get; set; }

		public OfflineAction OfflineAction { get; set; }

		[XmlIgnore]
		public SerializationMode SerializationMode { get; set; }

		/// <summary>A file to attach to the entry when it is saved.</summary>
		[XmlIgnore]
		public EmbeddedDataInfo EmbeddedDataInfo { get; set; }

		#endregion

		#region Run-time state

		/// <summary>Value typed in the quick connect box that created this entry.</summary>
		[XmlIgnore]
		public string QuickConnectValue { get; set; } = string.Empty;

		[XmlIgnore]
		public bool IsQuickConnect
		{
			get { return !string.IsNullOrEmpty(QuickConnectValue); }
		}

		[XmlIgnore]
		public object Tag { get; set; }

		[XmlIgnore]
		public JumpCommand JumpCommand { get; set; } = new JumpCommand();

		#endregion

		#region Names

		/// <summary>The name with its environment variables expanded.</summary>
		[XmlIgnore]
		public string NameExpanded
		{
			get
			{
				if (string.IsNullOrEmpty(Name))
				{
					return string.Empty;
				}
				return Name.IndexOf('%') >= 0 ? Environment.ExpandEnvironmentVariables(Name) : Name;
			}
		}

		/// <summary>The name as shown: the template name for a shared template, else the expanded name.</summary>
		[XmlIgnore]
		public string NameFormatted
		{
			get
			{
				if (SharedTemplate && !string.IsNullOrEmpty(TemplateName))
				{
					return TemplateName;
				}
				return NameExpanded;
			}
		}

		/// <summary>The name of the type, with the sub type when there is one (e.g. "AddOn (SecureCRT)").</summary>
		[XmlIgnore]
		public string ConnectionTypeName
		{
			get
			{
				string name = ConnectionType.ToString();
				return string.IsNullOrEmpty(ConnectionSubType) ? name : name + " (" + ConnectionSubType + ")";
			}
		}

		#endregion

		#region Folders

		/// <summary>The folders of the entry (one, or several when <see cref="Group"/> lists them with ';').</summary>
		[XmlIgnore]
		public string[] Groups
		{
			get
			{
				if (string.IsNullOrEmpty(Group))
				{
					return new[] { string.Empty };
				}
				List<string> groups = new List<string>();
				foreach (string part in Group.Split(GroupSeparator))
				{
					string trimmed = part.Trim();
					if (trimmed.Length > 0 && !groups.Contains(trimmed))
					{
						groups.Add(trimmed);
					}
				}
				if (groups.Count == 0)
				{
					groups.Add(string.Empty);
				}
				return groups.ToArray();
			}
		}

		/// <summary>The folder this copy of the entry stands in (the first folder unless set).</summary>
		[XmlIgnore]
		public string GroupMain
		{
			get { return groupMain ?? Groups[0]; }
			set { groupMain = value; }
		}

		/// <summary>The entry stands in several folders.</summary>
		[XmlIgnore]
		public bool IsShortcut
		{
			get { return Groups.Length > 1; }
		}

		/// <summary>This copy of an entry standing in several folders is the one of its first folder.</summary>
		[XmlIgnore]
		public bool IsShortcutRoot
		{
			get { return IsShortcut && string.Equals(GroupMain, Groups[0], StringComparison.OrdinalIgnoreCase); }
		}

		#endregion

		#region Sub connections

		/// <summary>Sub connections of the entry.</summary>
		public Connection[] Children
		{
			get { return children; }
			set
			{
				children = value ?? new Connection[0];
				foreach (Connection child in children)
				{
					if (child != null)
					{
						child.Parent = this;
					}
				}
			}
		}

		[XmlIgnore]
		public Connection Parent { get; set; }

		[XmlIgnore]
		public bool IsChild
		{
			get { return Parent != null; }
		}

		/// <summary>Links the sub connections of the entry (and theirs) back to their parent.</summary>
		public static void SetParent(Connection connection)
		{
			if (connection == null)
			{
				return;
			}
			foreach (Connection child in connection.Children)
			{
				if (child == null)
				{
					continue;
				}
				child.Parent = connection;
				SetParent(child);
			}
		}

		#endregion

		#region Methods

		/// <summary>The host to check or reach: the host, else the IP address of the meta information.</summary>
		public string GetResolvedHost()
		{
			if (!string.IsNullOrEmpty(Host))
			{
				return Host;
			}
			return MetaInformation.IP ?? string.Empty;
		}

		/// <summary>This open entry runs the remote application given (the same one, or none for both):
		/// an entry opened for another remote application is another session.</summary>
		public bool HaveRemoteAppNameEntryChanged(string remoteAppName)
		{
			return string.Equals(RemoteAppName ?? string.Empty, remoteAppName ?? string.Empty, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Changes the password of the entry; false when the entry holds no password of its own.</summary>
		public bool SetPassword(string newPassword)
		{
			if (!string.IsNullOrEmpty(CredentialConnectionID))
			{
				return false;
			}

			switch (ConnectionType)
			{
				case ConnectionType.Group:
				case ConnectionType.Document:
				case ConnectionType.Contact:
				case ConnectionType.SessionTool:
				case ConnectionType.Shortcut:
				case ConnectionType.Attachment:
					return false;
				case ConnectionType.DataEntry:
					DataEntry.Password = newPassword ?? string.Empty;
					return true;
				case ConnectionType.Credential:
					OldPassword = Credentials.Password;
					Credentials.Password = newPassword ?? string.Empty;
					return true;
				default:
					OldPassword = HostPassword;
					HostPassword = newPassword ?? string.Empty;
					return true;
			}
		}

		public void ClearPasswordHistory()
		{
			MetaInformation.PasswordHistory = new ConnectionPasswordHistory[0];
			OldPassword = string.Empty;
		}

		/// <summary>The offline action is one that still has to be sent to the data source.</summary>
		public bool HasOfflineAction()
		{
			return OfflineAction != OfflineAction.None;
		}

		/// <summary>The entry can be queued for the offline cache.</summary>
		public bool CanOfflineAction()
		{
			return !IsTemplate || SharedTemplate;
		}

		/// <summary>Fills what an entry read from an older or hand-written file may lack.</summary>
		public void EnsureDefaults()
		{
			if (ID == Guid.Empty)
			{
				ID = Guid.NewGuid();
			}
			ConnectionSubType = ConnectionSubType ?? string.Empty;
			Name = Name ?? string.Empty;
			Group = Group ?? string.Empty;
			AlternateHostList = AlternateHostList ?? new string[0];
			MetaInformation = MetaInformation ?? new ConnectionMetaInformation();
			MetaInformation.EnsureDefaults();
			RDP = RDP ?? new RDPConnection();
			VPN = VPN ?? new VPNConnection();
			Putty = Putty ?? new PuttyConnection();
			Terminal = Terminal ?? new TerminalConnection();
			VNC = VNC ?? new VNCConnection();
			Ftp = Ftp ?? new FtpConnection();
			LogMeIn = LogMeIn ?? new LogMeInConnection();
			Cmd = Cmd ?? new CommandLineConnection();
			Events = Events ?? new EventsConnection();
			Tools = Tools ?? new ToolConnection();
			GroupDetails = GroupDetails ?? new GroupConnection();
			Credentials = Credentials ?? new CredentialsConnection();
			DataEntry = DataEntry ?? new DataEntryConnection();
			Document = Document ?? new DocumentConnection();
			Jump = Jump ?? new JumpConnection();
			Intel = Intel ?? new IntelConnection();
			Root = Root ?? new RootConnection();
			Security = Security ?? new SecurityConnection();
			JumpCommand = JumpCommand ?? new JumpCommand();
		}

		/// <summary>Readies an entry just read from a data source: defaults and parent links of the sub connections.</summary>
		public void PrepareForLoad()
		{
			EnsureDefaults();
			foreach (Connection child in Children)
			{
				if (child != null)
				{
					child.EnsureDefaults();
				}
			}
			SetParent(this);
		}

		/// <summary>Links the sub connections again after a change.</summary>
		public void Refresh()
		{
			SetParent(this);
		}

		/// <summary>A working copy to open: the same entry (same id) with its run-time state.</summary>
		public Connection Resolve(bool keepId, bool includeSubConnections)
		{
			return Clone(keepId, includeSubConnections);
		}

		public void Dispose()
		{
			Parent = null;
			Tag = null;
			EmbeddedDataInfo = null;
			if (JumpCommand != null)
			{
				JumpCommand.ParentConnection = null;
			}
		}

		public override string ToString()
		{
			return NameFormatted;
		}

		#endregion

		#region Copies

		/// <summary>Deep copy of the entry (through its XML form), as the options ask.</summary>
		public Connection Clone(CloneOptions options)
		{
			if (options == null)
			{
				options = new CloneOptions();
			}

			Connection copy = CloneUnsafe(options);
			if (copy == null)
			{
				return null;
			}

			if (options.ChangeID)
			{
				copy.ID = Guid.NewGuid();
				foreach (Connection child in copy.Children)
				{
					if (child != null)
					{
						child.ID = Guid.NewGuid();
					}
				}
			}

			if (!options.IncludeSubConnections)
			{
				copy.Children = new Connection[0];
			}

			if (!options.IncludePasswordHistory)
			{
				copy.MetaInformation.PasswordHistory = new ConnectionPasswordHistory[0];
			}

			if (options.ResetGroupName)
			{
				copy.GroupMain = null;
			}

			return copy;
		}

		public Connection Clone(bool keepId)
		{
			return Clone(keepId, true);
		}

		public Connection Clone(bool keepId, bool includeSubConnections)
		{
			return Clone(new CloneOptions { ChangeID = !keepId, IncludeSubConnections = includeSubConnections });
		}

		/// <summary>Same as <see cref="Clone(CloneOptions)"/>.</summary>
		public Connection CloneConnection(CloneOptions options)
		{
			return Clone(options);
		}

		/// <summary>A copy that keeps the id and the run-time state, used while the entry is open.</summary>
		public Connection CloneLive(bool keepId, bool includeSubConnections)
		{
			return Clone(keepId, includeSubConnections);
		}

		/// <summary>A copy with a new id, a new entry to save.</summary>
		public Connection CloneToNewConnection(CloneOptions options)
		{
			Connection copy = Clone(options);
			if (copy == null)
			{
				return null;
			}
			copy.ID = Guid.NewGuid();
			foreach (Connection child in copy.Children)
			{
				if (child != null)
				{
					child.ID = Guid.NewGuid();
				}
			}
			copy.CreationDateTime = DateTime.Now;
			copy.UpdateDateTime = null;
			return copy;
		}

		/// <summary>A copy that is not linked to the parent of the entry.</summary>
		public Connection CloneWithoutParent(CloneOptions options)
		{
			Connection copy = Clone(options);
			if (copy != null)
			{
				copy.Parent = null;
			}
			return copy;
		}

		/// <summary>A working copy of the entry (same id).</summary>
		public Connection Duplicate(CloneOptions options)
		{
			return Clone(options);
		}

		public Connection Copy(bool keepId, bool includeSubConnections)
		{
			return Clone(keepId, includeSubConnections);
		}

		/// <summary>Deep copy through the XML form, with the run-time state copied as is; no option applied.</summary>
		public Connection CloneUnsafe(CloneOptions options)
		{
			string xml = ToXml();
			Connection copy = FromXml(xml);
			if (copy == null)
			{
				return null;
			}

			copy.CopyRuntimeStateFrom(this);
			return copy;
		}

		private void CopyRuntimeStateFrom(Connection source)
		{
			groupMain = source.groupMain;
			Parent = source.Parent;
			Tag = source.Tag;
			QuickConnectValue = source.QuickConnectValue;
			ClearTextPassword = source.ClearTextPassword;
			SerializationMode = source.SerializationMode;
			EmbeddedDataInfo = source.EmbeddedDataInfo;
			JumpCommand = source.JumpCommand ?? new JumpCommand();
			Tools.PreparedDomain = source.Tools.PreparedDomain;
			Tools.PreparedPassword = source.Tools.PreparedPassword;
			Tools.PreparedUserName = source.Tools.PreparedUserName;

			for (int i = 0; i < Children.Length && i < source.Children.Length; i++)
			{
				if (Children[i] != null && source.Children[i] != null)
				{
					Children[i].CopyRuntimeStateFrom(source.Children[i]);
					Children[i].Parent = this;
				}
			}
		}

		#endregion

		#region XML

		private static XmlSerializer Serializer
		{
			get
			{
				lock (serializerLock)
				{
					if (serializer == null)
					{
						serializer = new XmlSerializer(typeof(Connection));
					}
					return serializer;
				}
			}
		}

		/// <summary>The XML form of the entry (a &lt;Connection&gt; element).</summary>
		public string ToXml()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				Serializer.Serialize(writer, this);
				return writer.ToString();
			}
		}

		/// <summary>Reads an entry from its XML form; null when the text is not one.</summary>
		public static Connection FromXml(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			try
			{
				using (StringReader reader = new StringReader(xml))
				{
					Connection connection = Serializer.Deserialize(reader) as Connection;
					if (connection != null)
					{
						connection.PrepareForLoad();
					}
					return connection;
				}
			}
			catch (InvalidOperationException)
			{
				return null;
			}
			catch (XmlException)
			{
				return null;
			}
		}

		private static bool SplitHostAndPort(string value, out string host, out int port)
		{
			host = value;
			port = 0;
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}

			string text = value.Trim();
			int colon = text.LastIndexOf(':');
			if (colon <= 0 || colon == text.Length - 1)
			{
				return false;
			}

			string hostPart = text.Substring(0, colon);
			// An IPv6 address without brackets has no port.
			if (hostPart.IndexOf(':') >= 0 && !(hostPart.StartsWith("[", StringComparison.Ordinal) && hostPart.EndsWith("]", StringComparison.Ordinal)))
			{
				return false;
			}
			// A URL ("ssh://host") keeps its scheme.
			if (text.IndexOf("://", StringComparison.Ordinal) >= 0 && text.IndexOf("://", StringComparison.Ordinal) + 1 == colon)
			{
				return false;
			}

			int parsed;
			if (!int.TryParse(text.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out parsed) || parsed <= 0 || parsed > 65535)
			{
				return false;
			}

			if (hostPart.StartsWith("[", StringComparison.Ordinal) && hostPart.EndsWith("]", StringComparison.Ordinal))
			{
				hostPart = hostPart.Substring(1, hostPart.Length - 2);
			}

			host = hostPart;
			port = parsed;
			return true;
		}

		#endregion
	}
}
