using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Settings of a Daldevel Terminal entry (the built-in terminal: SSH, Telnet, RLogin or no protocol).
	/// </summary>
	[Serializable]
	public class TerminalConnection
	{
		public string Host { get; set; } = string.Empty;

		public int HostPort { get; set; }

		public InternetProtocol InternetProtocol { get; set; }

		public string Username { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public bool AlwaysAskForPassword { get; set; }

		public PortForward[] PortForwards { get; set; } = new PortForward[0];

		public string PrivateKeyPassPhrase { get; set; } = string.Empty;

		public bool PrivateKeyPromptForPassPhrase { get; set; }

		public TelnetTerminalProxyType ProxyType { get; set; }

		public string ProxyHost { get; set; } = string.Empty;

		public int ProxyHostPort { get; set; }

		public string ProxyUsername { get; set; } = string.Empty;

		public string ProxyPassword { get; set; } = string.Empty;

		public bool Verbose { get; set; }

		public TerminalFontMode FontMode { get; set; }

		public string Font { get; set; } = string.Empty;

		public int FontSize { get; set; }

		public string AfterConnectMacros { get; set; } = string.Empty;

		public int AfterConnectMacroDelay { get; set; }

		public bool AfterConnectMacroEnterAfterCommand { get; set; }

		public string OverrideTerminalName { get; set; } = string.Empty;

		public TerminalEncoding Encoding { get; set; }

		public TerminalAutoWrap AutoWrap { get; set; }

		public TerminalLocalEcho LocalEcho { get; set; }

		public bool ForceNonDestructiveBackspace { get; set; }

		public bool ImplicitCRinLF { get; set; }

		public int MaxScrollbackLines { get; set; }

		public TerminalCursorKeyMode CursorKeyMode { get; set; }

		public TerminalBackspaceKeyMode BackspaceKeyMode { get; set; }

		public TerminalHomeEndKeyMode HomeEndKeyMode { get; set; }

		public TerminalFunctionKeysMode FunctionKeysMode { get; set; }

		/// <summary>The entries of this type are Daldevel Terminal entries.</summary>
		public static bool IsTerminalSubType(ConnectionType connectionType)
		{
			return connectionType == ConnectionType.TerminalNone || connectionType == ConnectionType.Telnet || connectionType == ConnectionType.SSHShell || connectionType == ConnectionType.RLogin;
		}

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
