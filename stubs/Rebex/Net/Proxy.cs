// Replacement for Rebex.Net.Proxy (Rebex is a paid library that can't be had): the proxy an SFTP session goes
// through, handed on to SSH.NET (SOCKS4, SOCKS5, HTTP CONNECT; SOCKS4a goes as SOCKS4 and NTLM as Basic).
using System.Net;
using Renci.SshNet;

namespace Rebex.Net
{
	public enum ProxyType
	{
		None,
		Socks4,
		Socks4a,
		Socks5,
		HttpConnect
	}

	public enum ProxyAuthentication
	{
		Basic,
		Ntlm
	}

	public class Proxy
	{
		public Proxy(ProxyType proxyType, string host, int port)
			: this(proxyType, ProxyAuthentication.Basic, host, port, false, null)
		{
		}

		public Proxy(ProxyType proxyType, ProxyAuthentication authenticationMethod, string host, int port, bool bypassProxyOnLocal, NetworkCredential credentials)
		{
			ProxyType = proxyType;
			Host = host;
			Port = port;
			BypassOnLocal = bypassProxyOnLocal;
			Credentials = credentials;
		}

		public ProxyType ProxyType { get; set; }

		public string Host { get; set; }

		public int Port { get; set; }

		public bool BypassOnLocal { get; set; }

		public NetworkCredential Credentials { get; set; }

		internal ProxyTypes SshProxyType
		{
			get
			{
				switch (ProxyType)
				{
					case ProxyType.Socks4:
					case ProxyType.Socks4a:
						return ProxyTypes.Socks4;
					case ProxyType.Socks5:
						return ProxyTypes.Socks5;
					case ProxyType.HttpConnect:
						return ProxyTypes.Http;
					default:
						return ProxyTypes.None;
				}
			}
		}

		internal string UserName
		{
			get { return Credentials == null ? null : Credentials.UserName; }
		}

		internal string Password
		{
			get { return Credentials == null ? null : Credentials.Password; }
		}
	}
}
