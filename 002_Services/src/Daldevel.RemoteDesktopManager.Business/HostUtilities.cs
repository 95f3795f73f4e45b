using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Host names and addresses: resolution, reachability, domain of a host, and the name and version of this application.
	/// </summary>
	public static class HostUtilities
	{
		#region Constants

		private const int PingTimeout = 2000;
		private const int ConnectTimeout = 3000;

		#endregion

		#region Application

		/// <summary>Name of this application.</summary>
		public static string ApplicationName
		{
			get
			{
				Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(HostUtilities).Assembly;
				return assembly.GetName().Name;
			}
		}

		/// <summary>Version of this application.</summary>
		public static string ApplicationVersion
		{
			get
			{
				Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(HostUtilities).Assembly;
				Version version = assembly.GetName().Version;
				return version == null ? string.Empty : version.ToString();
			}
		}

		#endregion

		#region Resolution

		/// <summary>The address of a host: the host itself when it is an address, else its first address (IPv4 first); null when it cannot be resolved.</summary>
		public static IPAddress ResolveAddress(string host)
		{
			host = GetHostPart(host);
			if (string.IsNullOrEmpty(host))
			{
				return null;
			}

			IPAddress address;
			if (IPAddress.TryParse(host, out address))
			{
				return address;
			}

			try
			{
				IPAddress[] addresses = Dns.GetHostAddresses(host);
				foreach (IPAddress candidate in addresses)
				{
					if (candidate.AddressFamily == AddressFamily.InterNetwork)
					{
						return candidate;
					}
				}
				return addresses.Length > 0 ? addresses[0] : null;
			}
			catch (SocketException)
			{
				return null;
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		/// <summary>The domain of a host name: what follows its first label ("server.example.com" gives "example.com").</summary>
		/// <param name="host">The host name.</param>
		/// <param name="excludeAddresses">Give nothing for an IP address.</param>
		public static string GetDomainFromHost(string host, bool excludeAddresses)
		{
			host = GetHostPart(host);
			if (string.IsNullOrEmpty(host))
			{
				return string.Empty;
			}

			IPAddress address;
			if (IPAddress.TryParse(host, out address))
			{
				return excludeAddresses ? string.Empty : host;
			}

			int dot = host.IndexOf('.');
			if (dot < 0 || dot == host.Length - 1)
			{
				return string.Empty;
			}
			return host.Substring(dot + 1);
		}

		/// <summary>The first MAC address (six hexadecimal parts of one or two digits, as the Mac's arp writes them, separated by colons or dashes) in a message, in the colon form; empty when it holds none.</summary>
		public static string GetDetectedMacAddressFromMessage(string message)
		{
			Match match = Regex.Match(message ?? string.Empty, @"\b([0-9A-Fa-f]{1,2}[:-]){5}[0-9A-Fa-f]{1,2}\b");
			return match.Success ? string.Join(":", match.Value.Split(':', '-').Select(part => part.PadLeft(2, '0'))).ToUpperInvariant() : string.Empty;
		}

		/// <summary>What the ARP table of this computer (arp -n) says of the address of a host, after a ping that brings the host into it; empty when the host can't be resolved or the table read.</summary>
		public static string GetArpMessage(string host)
		{
			IPAddress address = ResolveAddress(host);
			if (address == null)
			{
				return string.Empty;
			}

			PingHost(address.ToString());
			try
			{
				ProcessStartInfo info = new ProcessStartInfo("arp", "-n " + address) { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true };
				using (Process process = Process.Start(info))
				{
					string output = process.StandardOutput.ReadToEnd();
					process.WaitForExit();
					return output;
				}
			}
			catch (Win32Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return string.Empty;
			}
		}

		#endregion

		#region Reachability

		/// <summary>The host answers a ping.</summary>
		public static bool PingHost(string host)
		{
			host = GetHostPart(host);
			if (string.IsNullOrEmpty(host))
			{
				return false;
			}

			try
			{
				using (Ping ping = new Ping())
				{
					PingReply reply = ping.Send(host, PingTimeout);
					return reply != null && reply.Status == IPStatus.Success;
				}
			}
			catch (PingException ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}
			catch (InvalidOperationException ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}
			catch (NotSupportedException ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}
		}

		/// <summary>A TCP connection to the server can be opened: its port (from "host:port" or the URL), else 443 for https and 80 otherwise.</summary>
		public static bool IsPortOpen(string server)
		{
			string host;
			int port;
			if (!SplitServer(server, out host, out port))
			{
				return false;
			}

			try
			{
				using (TcpClient client = new TcpClient())
				{
					IAsyncResult result = client.BeginConnect(host, port, null, null);
					if (!result.AsyncWaitHandle.WaitOne(ConnectTimeout))
					{
						return false;
					}
					client.EndConnect(result);
					return client.Connected;
				}
			}
			catch (SocketException)
			{
				return false;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>The host can be reached: it answers a ping, or accepts a TCP connection.</summary>
		public static bool IsHostReachable(string host)
		{
			if (string.IsNullOrEmpty(host))
			{
				return false;
			}
			return PingHost(host) || IsPortOpen(host);
		}

		#endregion

		#region Private methods

		/// <summary>The host of a host name, "host:port" or URL.</summary>
		private static string GetHostPart(string value)
		{
			string host;
			int port;
			if (SplitServer(value, out host, out port))
			{
				return host;
			}
			return value == null ? null : value.Trim();
		}

		private static bool SplitServer(string server, out string host, out int port)
		{
			host = null;
			port = 0;
			if (string.IsNullOrEmpty(server))
			{
				return false;
			}

			string text = server.Trim();
			Uri uri;
			if (text.IndexOf("://", StringComparison.Ordinal) > 0 && Uri.TryCreate(text, UriKind.Absolute, out uri))
			{
				host = uri.Host;
				port = uri.IsDefaultPort ? (uri.Scheme == Uri.UriSchemeHttps ? 443 : 80) : uri.Port;
				return !string.IsNullOrEmpty(host);
			}

			int colon = text.LastIndexOf(':');
			if (colon > 0 && text.IndexOf(':') == colon && int.TryParse(text.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out port))
			{
				host = text.Substring(0, colon);
				return true;
			}

			host = text;
			port = 80;
			return true;
		}

		#endregion
	}
}
