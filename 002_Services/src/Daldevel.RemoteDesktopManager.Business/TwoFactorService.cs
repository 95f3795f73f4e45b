using App.Connections;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Helpers of the logins to a Remote Desktop Manager Server.
	/// </summary>
	public static class TwoFactorService
	{
		private const string SafePasswordKey = "RDMS.SafePassword.{6B1C3C1E-6A0E-4E55-9F1B-2D7F4C0D9A51}";

		private const string ServicePage = "RDMSServices.asmx";

		/// <summary>
		/// The password as sent to the server at login (encrypted, never in clear text).
		/// </summary>
		public static string EncryptPassword(string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return string.Empty;
			}

			return SecurityContext.EncryptString(password, SafePasswordKey);
		}

		/// <summary>
		/// The SOAP client of the server at the given address.
		/// </summary>
		public static RDMSServicesSafe CreateService(string server)
		{
			RDMSServicesSafe service = new RDMSServicesSafe();
			service.Url = GetServiceUrl(server);
			return service;
		}

		private static string GetServiceUrl(string server)
		{
			string url = (server ?? string.Empty).Trim();
			if (url.Length > 0 && url.IndexOf("://", System.StringComparison.Ordinal) < 0)
			{
				url = "https://" + url;
			}

			if (url.EndsWith(".asmx", System.StringComparison.OrdinalIgnoreCase))
			{
				return url;
			}

			return url.TrimEnd('/') + "/" + ServicePage;
		}
	}
}
