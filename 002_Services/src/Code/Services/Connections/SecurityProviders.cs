/*
 * Keeps one shared instance of each supported security provider in a fixed order, with the local
 * provider first, and selects among them by display name. ActiveProvider reads the configured name
 * from the current settings and falls back to the first entry when there is no data source, no
 * settings or no name. FindProvider returns the shared instance, while CreateProvider asks the
 * match for a new instance through CreateInstance.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    internal static class SecurityProviders
    {
        /// <summary>
        /// Order matters: index 0 is the fallback, and when display names are equal the earlier
        /// entry wins.
        /// </summary>
        private static readonly List<IConnectionSerializer> Providers = new List<IConnectionSerializer>
        {
            new LocalSecurityProvider(),
            new ActiveDirectorySecurityProvider(),
            new AzureSecurityProvider(),
            new SharedPasswordSecurityProvider(),
            new CertificateSecurityProvider()
        };

        public static IConnectionSerializer ActiveProvider
        {
            get
            {
                if (AppSettings.CurrentDataSource == null ||
                    ConnectionHelper.Settings == null ||
                    string.IsNullOrEmpty(ConnectionHelper.Settings.SecurityProviderName))
                    return Providers[0];

                // An unknown configured name makes this getter throw instead of falling back.
                return FindProvider(ConnectionHelper.Settings.SecurityProviderName);
            }
        }

        public static IConnectionSerializer[] AllProviders
        {
            // A new array is returned, so callers cannot change the list, though the provider
            // objects themselves are shared.
            get { return Providers.ToArray(); }
        }

        /// <summary>
        /// Find a supported security provider
        /// </summary>
        /// <param name="name">Type of securityProvider</param>
        /// <returns>Supported security provider</returns>
        public static IConnectionSerializer CreateProvider(string name)
        {
            foreach (IConnectionSerializer provider in Providers)
            {
                // Names are compared with ordinal, case-sensitive string equality.
                if (provider.DisplayName == name)
                    return provider.CreateInstance();
            }
            throw new Exception(StringTable.ReadString(582932) + name);
        }

        /// <summary>
        /// Find a supported security provider
        /// </summary>
        /// <param name="name">Type of securityProvider</param>
        /// <returns>Supported security provider</returns>
        public static IConnectionSerializer FindProvider(string name)
        {
            foreach (var provider in Providers)
            {
                if (provider.DisplayName == name)
                    return provider;
            }

            throw new Exception(StringTable.ReadString(582932) + name);
        }
    }
}
