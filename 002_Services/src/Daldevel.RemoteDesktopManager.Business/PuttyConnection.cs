using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Terminal (SSH, Telnet, RLogin) settings of an entry.
	/// </summary>
	[Serializable]
	public class PuttyConnection
	{
		/// <summary>Port of the SSH, Telnet or RLogin session; 0 for the default port.</summary>
		public int Port { get; set; }

		public string ProxyCredentialConnectionID { get; set; } = string.Empty;

		public string ProxyUserName { get; set; } = string.Empty;

		public string ProxyPassword { get; set; } = string.Empty;

		/// <summary>The host is given here, not taken from a saved PuTTY session.</summary>
		public bool UseSession { get; set; }

		public string Host { get; set; } = string.Empty;

		/// <summary>Host, password and login name of the saved PuTTY session the entry uses.</summary>
		public string SessionHost { get; set; } = string.Empty;

		public string SessionPassword { get; set; } = string.Empty;

		public string SessionLoginName { get; set; } = string.Empty;

		public InternetProtocol InternetProtocol { get; set; }

		public string Password { get; set; } = string.Empty;

		public bool AlwaysAskForPassword { get; set; }

		public string LoginName { get; set; } = string.Empty;

		/// <summary>Port forwardings: "[source:]sourcePort:destination:destinationPort" or "destination:destinationPort".</summary>
		public string[] PortFowardingArray { get; set; } = new string[0];

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		public bool PrivateKeyPromptForPassPhrase { get; set; }

		public bool UseProxy { get; set; }

		public TelnetProxyType ProxyType { get; set; }

		public string ProxyUrl { get; set; } = string.Empty;

		public int ProxyPort { get; set; } = 3128;

		public bool Verbose { get; set; }

		public string FontName { get; set; } = "Courier New";

		public int FontSize { get; set; } = 10;

		/// <summary>Commands typed after the connection.</summary>
		public string Scripting { get; set; } = string.Empty;

		public int ScriptingDelay { get; set; }

		public bool ScriptingEnterAfterCommand { get; set; }

		public string TerminalName { get; set; } = string.Empty;

		public string TelnetEncoding { get; set; } = string.Empty;

		public TelnetAutoWrapMode AutoWrap { get; set; }

		public bool LocalEcho { get; set; }

		public bool ForceNonDestructiveBackspace { get; set; }

		public bool ImplicitCarriageReturnInLineFeed { get; set; }

		public int HistoryMaxLength { get; set; } = 2000;

		public TelnetCursorKeyMode CursorKeyMode { get; set; }

		public TelnetBackspaceSequence BackspaceSequence { get; set; }

		public TelnetHomeEndKeysMode HomeEndKeysMode { get; set; }

		public TelnetFunctionKeysMode FunctionKeysMode { get; set; }

		public string GetPrivateKeyPassPhrase()
		{
			return PrivateKeyPassPhrase;
		}

		public void SetPrivateKeyPassPhrase(string passPhrase)
		{
			PrivateKeyPassPhrase = passPhrase ?? string.Empty;
		}
	}
}
