/*
 * Applies the application's configured default proxy to outgoing HTTP objects: the three
 * ApplyProxySettings overloads switch on the configured proxy type and call CreateSystemProxy or
 * CreateManualProxy. Both of those attach credentials from GetNetworkCredential. Settings are read
 * from AppConfig on every call, so a configuration change applies to the next object configured.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using System;
using System.Net;
using System.Web.Services.Protocols;

namespace App.Connections
{
    public static class ProxyConfigurator
    {
        /// <summary>
        /// A null request is ignored. System installs the system proxy and turns on default
        /// credentials. IE only turns on default credentials and leaves the request's existing
        /// proxy. Custom installs the manual proxy without touching UseDefaultCredentials. Any
        /// other type leaves the request unchanged.
        /// </summary>
        public static void ApplyProxySettings(WebRequest request)
        {
            if (request == null)
                return;

            try
            {
                switch (AppConfig.ActionQueueSettings.DefaultProxy.ProxySettingType)
                {
                    case ProxySettingType.System:
                        request.Proxy = CreateSystemProxy();
                        request.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.IE:
                        request.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.Custom:
                        request.Proxy = CreateManualProxy();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception while building or assigning the proxy is passed to
                // ConnectionLogHelper.HandleThreadAbort; whatever was already set on the request
                // before the failure stays in place.
                ConnectionLogHelper.HandleThreadAbort(ex);
            }
        }

		/// <summary>
		/// Same rules as the WebRequest overload, applied to a WebClient.
		/// </summary>
		public static void ApplyProxySettings(WebClient webClient)
		{
			if (webClient == null)
				return;

			try
			{
				switch (AppConfig.ActionQueueSettings.DefaultProxy.ProxySettingType)
				{
					case ProxySettingType.System:
						webClient.Proxy = CreateSystemProxy();
						webClient.UseDefaultCredentials = true;
						break;
					case ProxySettingType.IE:
						webClient.UseDefaultCredentials = true;
						break;
					case ProxySettingType.Custom:
						webClient.Proxy = CreateManualProxy();
						break;
				}
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.HandleThreadAbort(ex);
			}
		}

        /// <summary>
        /// Unlike the other overloads, UseDefaultCredentials is never set here, so the IE type
        /// changes nothing on this client.
        /// </summary>
        public static void ApplyProxySettings(HttpWebClientProtocol httpWeb)
        {
            if (httpWeb == null)
                return;

            try
            {
                switch (AppConfig.ActionQueueSettings.DefaultProxy.ProxySettingType)
                {
                    case ProxySettingType.System:
                        httpWeb.Proxy = CreateSystemProxy();
                        break;
                    case ProxySettingType.IE:
                        break;
                    case ProxySettingType.Custom:
                        httpWeb.Proxy = CreateManualProxy();
                        break;
                }
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.HandleThreadAbort(ex);
            }
        }

        public static IWebProxy CreateManualProxy()
        {
            // The host and port come from the default proxy settings and are combined by
            // PathUtils.Format.
            string address = PathUtils.Format(AppConfig.ActionQueueSettings.DefaultProxy.Address, AppConfig.ActionQueueSettings.DefaultProxy.Port);

            IWebProxy webProxy;

            if (!String.IsNullOrEmpty(AppConfig.ActionQueueSettings.DefaultProxy.BypassList))
            {
                // Entries are split on semicolons and empty ones are kept, so "a;;b" gives three
                // entries, the middle one empty.
                string[] bypassList = AppConfig.ActionQueueSettings.DefaultProxy.BypassList.Split(new string[] {";"}, StringSplitOptions.None);
                webProxy = new WebProxy(address, AppConfig.ActionQueueSettings.DefaultProxy.BypassOnLocal, bypassList);
            }
            else
            {
                webProxy = new WebProxy(address, AppConfig.ActionQueueSettings.DefaultProxy.BypassOnLocal);
            }

            // Credentials are attached in both branches.
            webProxy.Credentials = GetNetworkCredential(); 

            return webProxy;
        }

        public static IWebProxy CreateSystemProxy()
        {
            IWebProxy systemWebProxy = WebRequest.GetSystemWebProxy();
            // The system proxy is fetched fresh on each call and gets the same credentials as a
            // manual proxy.
            systemWebProxy.Credentials = GetNetworkCredential();
            return systemWebProxy;
        }

        private static NetworkCredential GetNetworkCredential()
        {
            NetworkCredential credential;
            // With UseSpecificCredential, a new credential is built from the configured domain,
            // user name and password; otherwise the default network credentials of the current
            // security context are used.
            if (AppConfig.ActionQueueSettings.DefaultProxy.UseSpecificCredential)
            {
                credential = new NetworkCredential();
                credential.Domain = AppConfig.ActionQueueSettings.DefaultProxy.Domain;
                credential.UserName = AppConfig.ActionQueueSettings.DefaultProxy.UserName;
                credential.Password = AppConfig.ActionQueueSettings.DefaultProxy.Password;
            }
            else
            {
                credential = CredentialCache.DefaultNetworkCredentials;
            }
            return credential;
        }
    }
}
