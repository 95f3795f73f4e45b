using System;
using System.Xml.Serialization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// FTP settings of an entry, and the server settings of the FTP and SFTP data sources: host, account,
	/// private key, transfer and proxy. The password and the private key are kept encrypted (Safe...).
	/// </summary>
	[Serializable]
	public class FtpConnection
	{
		private const string CryptographyKey = "FtpConnection";

		public FtpApplication Application { get; set; }

		public string Host { get; set; }

		public int Port { get; set; } = 21;

		public bool Anonymous { get; set; }

		public string UserName { get; set; }

		public string SafePassword { get; set; }

		[XmlIgnore]
		public string Password
		{
			get { return Decrypt(SafePassword); }
			set { SafePassword = Encrypt(value); }
		}

		public bool AlwaysAskForPassword { get; set; }

		/// <summary>The password the user gave for this session only.</summary>
		[XmlIgnore]
		public string SessionPassword { get; set; }

		/// <summary>Secures the FTP session by AUTH TLS (explicit FTPS).</summary>
		public bool UseTls { get; set; }

		public string PrivateKeyFileName { get; set; }

		public string SafePrivateKeyData { get; set; }

		[XmlIgnore]
		public string PrivateKeyData
		{
			get { return Decrypt(SafePrivateKeyData); }
			set { SafePrivateKeyData = Encrypt(value); }
		}

		public string PrivateKeyPassPhrase { get; set; }

		public FtpTransferType TransferType { get; set; }

		public int MaxDownloadSpeed { get; set; }

		public int MaxUploadSpeed { get; set; }

		public bool UseLargeBuffers { get; set; }

		public bool UseProxy { get; set; }

		public FtpProxyType ProxyType { get; set; }

		public string ProxyUrl { get; set; }

		public int ProxyPort { get; set; }

		public bool ProxyBypassOnLocal { get; set; }

		public ProxyAuthenticationType ProxyAuthentication { get; set; }

		public string ProxyUserName { get; set; } = string.Empty;

		public string ProxyPassword { get; set; } = string.Empty;

		public string ProxyDomain { get; set; }

		public FtpConnection Clone()
		{
			return (FtpConnection)MemberwiseClone();
		}

		private static string Encrypt(string value)
		{
			return string.IsNullOrEmpty(value) ? string.Empty : SecurityContext.EncryptString(value, CryptographyKey);
		}

		private static string Decrypt(string value)
		{
			return string.IsNullOrEmpty(value) ? string.Empty : SecurityContext.DecryptString(value, CryptographyKey);
		}
	}
}
