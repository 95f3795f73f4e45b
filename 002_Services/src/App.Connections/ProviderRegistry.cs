/*
 * Keeps a static list of report providers, registered once at type initialization, and offers
 * filtered and full copies, lookup by id, and reading a report's CSS file as named in
 * configuration. ReportService is a thin instance wrapper that forwards CSS reads and provider
 * lookups to the registry and adds a title from the string table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Connections
{
    public static class ProviderRegistry
    {
        private static readonly List<IReportProvider> providers = new List<IReportProvider>();

        static ProviderRegistry()
        {
            RegisterProviders();
        }

        /// <summary>
        /// IsEnabled is checked on every access, so the result follows each provider's current
        /// state rather than its state at registration.
        /// </summary>
        public static IReportProvider[] EnabledProviders => (from provider in providers
                                                             where provider.IsEnabled
                                                             select provider).ToArray();
        public static IReportProvider[] AllProviders => providers.ToArray();
        public static string ReadReportCss(Guid reportId)
        {
            // An empty id returns at once. Otherwise the first configured report with a matching
            // id supplies the CSS path after variable expansion. A missing entry, an empty path or
            // an absent file all give an empty string instead of an exception.
            if (reportId == Guid.Empty) return string.Empty;

            string path = null;

            foreach (var item in AppConfig.ActionQueueSettings.ReportsArray)
            {
                if (item.ReportID == reportId)
                {
                    path = VariableExpander.ExpandPath(item.CssFilename);
                    break;
                }
            }

            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path)) return string.Empty;

            return System.IO.File.ReadAllText(path);
        }
        public static IReportProvider FindProvider(Guid reportId)
        {
            foreach (IReportProvider template in providers)
            {
                if (template.Id == reportId)
                {
                    return template;
                }
            }
            return null;
        }

        public static void RunFirstProvider()
        {
            // The provider is chosen through a dialog rather than taken from the list; a null
            // result runs nothing.
            IReportProvider provider = AppServices.Dialogs.SelectReportProvider();
            if (provider != null)
                provider.Run();
        }

        private static void RegisterProviders()
        {
            providers.Add(new ReportProviderOne());
            providers.Add(new ReportProviderTwo());
            providers.Add(new ReportProviderThree());
        }
    }

    public class ReportService : IReportCatalog, INamed
    {
        public string Title => StringTable.ReadString(547720);

        public string ReadReportCss(Guid reportId)
        {
            return ProviderRegistry.ReadReportCss(reportId);
        }

        public IReportProvider FindProvider(Guid reportId)
        {
            return ProviderRegistry.FindProvider(reportId);
        }
    }
}
