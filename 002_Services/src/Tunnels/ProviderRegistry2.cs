/*
 * Builds one ordered provider list in the static constructor and returns a copy of it on each
 * request.
 */
#pragma warning disable 1591

using System.Collections.Generic;

namespace App.Connections
{
    public static class ProviderRegistry2
    {
        private static readonly List<IProvider> providers;

        static ProviderRegistry2()
        {
            providers = new List<IProvider>
            {
                new FirstProvider(),
                new SecondProvider(),
                new ThirdProvider(),
                new FourthProvider(),
                new FifthProvider(),
                new SixthProvider()
            };

            // The seventh and eighth providers are added only if error reporting is enabled when
            // the type initializes. They precede the ninth and tenth, so later indexes shift with
            // that setting.
            if (AppServices.ErrorReporter.IsEnabled)
            {
                providers.Add(new SeventhProvider());
                providers.Add(new EighthProvider());
            }
            providers.Add(new NinthProvider());
            providers.Add(new TenthProvider());
        }

        public static IProvider[] Providers
        {
            // ToArray creates a new array on each call, so callers cannot change the shared list.
            get { return providers.ToArray(); }
        }
    }
}
#pragma warning restore 1591
