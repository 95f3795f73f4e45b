using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace App.Connections
{
	/// <summary>
	/// Network facts about this machine.
	/// </summary>
	public static class NetworkUtils
	{
		/// <summary>
		/// The first public (not private, loopback or link-local) IPv4 address of a working network interface of
		/// this machine, or an empty string when it has none (for instance behind NAT).
		/// </summary>
		public static string GetPublicIPAddress()
		{
			try
			{
				IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
					.Where(item => item.OperationalStatus == OperationalStatus.Up && item.NetworkInterfaceType != NetworkInterfaceType.Loopback)
					.SelectMany(item => item.GetIPProperties().UnicastAddresses)
					.Select(item => item.Address)
					.FirstOrDefault(item => item.AddressFamily == AddressFamily.InterNetwork && IsPublic(item));
				return address == null ? string.Empty : address.ToString();
			}
			catch (NetworkInformationException)
			{
				return string.Empty;
			}
		}

		private static bool IsPublic(IPAddress address)
		{
			byte[] bytes = address.GetAddressBytes();
			if (IPAddress.IsLoopback(address))
			{
				return false;
			}

			switch (bytes[0])
			{
				case 0:
				case 10:
				case 127:
					return false;
				case 100:
					return bytes[1] < 64 || bytes[1] > 127; // 100.64.0.0/10 carrier-grade NAT
				case 169:
					return bytes[1] != 254;
				case 172:
					return bytes[1] < 16 || bytes[1] > 31;
				case 192:
					return bytes[1] != 168;
			}

			return bytes[0] < 224;
		}
	}
}
