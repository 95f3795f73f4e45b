using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of the Windows Explorer session add-on, kept as XML in the entry.
	/// </summary>
	[Serializable]
	public class WindowsExplorerConfiguration : XmlConfiguration<WindowsExplorerConfiguration>
	{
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
	}
}
