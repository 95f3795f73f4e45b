using System;
using System.ComponentModel;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of the SecureCRT session add-on, kept as XML in the entry.
	/// </summary>
	[Serializable]
	public class SecureCRTConfiguration : XmlConfiguration<SecureCRTConfiguration>
	{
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
	}
}
