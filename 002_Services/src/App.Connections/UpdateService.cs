/*
 * Runs update checks through a native updater and reads the application's appcast feed over HTTP
 * to decide whether a newer version exists. UpdateService forwards each call to the static
 * UpdateChecker. The guarded check uses one static flag, so a call made while a check is in
 * progress returns at once. ConnectionStringProvider forwards provider and data-source name
 * lookups to ConnectionStringHelper.
 */
using System.Linq;

namespace App.Connections {

  internal static class UpdateChecker {
    /// <summary>
    /// Shared by all callers because it is static; it is true only while RunGuardedUpdateCheck is
    /// inside its try block.
    /// </summary>
    private static bool isChecking;

    public static void RunGuardedUpdateCheck()
    {
      if (isChecking) {
        return;
      }

      isChecking = true;
      try {
        CheckForUpdatesSafely();
      }
      finally {
        // Cleared in finally so that an exception cannot leave later checks skipped for good.
        isChecking = false;
      }
    }

    public static void StartBackgroundCheck()
    {
      NativeBindings.SUUpdater.SharedUpdater.CheckForUpdatesInBackground();
    }

    public static bool IsUpdateAvailable()
    {
      try {
        var feedRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(new System.Uri(ApplicationHost.Application.FeedUrl));
        feedRequest.KeepAlive = false;
        // The timeout is in milliseconds, so the request gives up after five seconds.
        feedRequest.Timeout = 5000;
        // When there is no connection this returns false without sending the request that was just
        // built.
        if (!ConnectionInfo.IsReachable) {
          return false;
        }

        using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)feedRequest.GetResponse()) {
          using (var responseStream = response.GetResponseStream()) {
            if (responseStream != null) {

              var applicationVersion = new System.Version(AppServices.AssemblyInfo.Version);
              var reader = System.Xml.XmlReader.Create(responseStream);

              // Skips nodes until the reader is on an element named appcast; if the stream ends
              // first, no update is reported.
              while (reader.LocalName != "appcast") {
                if (!reader.Read()) {
                  return false;
                }
              }

              var subtreeReader = reader.ReadSubtree();
              // Sets the prefix mapping on AppCast each time, before the subtree is deserialized.
              AppCast.XmlSerializerNamespaces = new System.Xml.Serialization.XmlSerializerNamespaces(new[] { new System.Xml.XmlQualifiedName("sparkle", "http://www.andymatuschak.org/xml-namespaces/sparkle") });
              var serializer = Serializer.GetSerializer(typeof(AppCast), null);
              var appcast = serializer.Deserialize(subtreeReader) as AppCast;
              // Keeps only posts whose version is strictly greater than the running one: with app
              // 2.1 and posts 2.0, 2.1 and 2.2, only 2.2 remains, so the method returns true.
              var posts = appcast.UpdatePosts.Where(p => p.Detail.Version > applicationVersion).ToArray();
              return !Daldevel.Utils.ArrayUtils.IsNullOrEmpty(posts);
            }

            return false;
          }
        }
      }
      catch (System.Exception ex) {
        // Any failure here, including network errors, bad XML or a null appcast, is logged and
        // reported as no update.
        AppServices.ErrorLogger.LogError(ex);
        return false;
      }
    }

    private static void CheckForUpdatesSafely()
    {
      try
      {
        CheckForUpdates();
      }
      catch (System.Exception ex)
      {
        // Exceptions are handed to HandleThreadAbort and are not rethrown to the caller.
        ConnectionLogHelper.HandleThreadAbort(ex);
      }
    }

    private static void CheckForUpdates()
    {
      // A new NSObject is passed as the argument of the native call.
      NativeBindings.SUUpdater.SharedUpdater.CheckForUpdates(new MonoMac.Foundation.NSObject());
    }
  }
  public class UpdateService : IUpdateService, INamed {
    public string ServiceName {
      get {
        return "Sparkle";
      }
    }

    public void RunUpdateCheck()
    {
      UpdateChecker.RunGuardedUpdateCheck();
    }

    public void CheckInBackground()
    {
      UpdateChecker.StartBackgroundCheck();
    }

    public bool IsUpdateAvailable()
    {
      return UpdateChecker.IsUpdateAvailable();
    }
  }
  public class ConnectionStringProvider : IConnectionStringProvider, INamed {
    public string[] ProviderNames {
      get {
        return ConnectionStringHelper.ProviderDisplayNames;
      }
    }

    public string[] SourceNames {
      get {
        return ConnectionStringHelper.DataSourceDisplayNames;
      }
    }

    public string ProviderDisplayName {
      get {
        return "ConnectionStrings";
      }
    }

    /// <summary>
    /// Maps the enum value to its display string; ParseProviderType performs the reverse lookup.
    /// </summary>
    public string GetProviderString(Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType providerType)
    {
      return ConnectionStringHelper.GetProviderDisplayName(providerType);
    }

    public Daldevel.RemoteDesktopManager.ConnectionStringDataProviderType ParseProviderType(string value)
    {
      return ConnectionStringHelper.GetProviderType(value);
    }

    public string[] GetSourceNames(Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType sourceType)
    {
      return ConnectionStringHelper.GetDataSourceProviderNames(sourceType);
    }

    public string GetSourceName(Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType sourceType)
    {
      return ConnectionStringHelper.GetDataSourceDisplayName(sourceType);
    }

    public Daldevel.RemoteDesktopManager.ConnectionStringDataSourceType ParseSourceType(string value)
    {
      return ConnectionStringHelper.GetDataSourceType(value);
    }
  }
}
