/*
 * Turns a URL into a link that carries target and locale query parameters, then opens it with the
 * system's default handler. OpenLink delegates to BuildLink and reports any launch failure through
 * the log and a message dialog.
 */
using System;
using System.Linq;
 
namespace App.Connections {
    public static class LinkOpener
    {
        public static readonly string LocalizedText01 = "MainWindow";
        public static readonly string LocalizedText02   = "Dialog";
        public static readonly string DefaultTarget    = "_blank";
        public static readonly string LocalizedText04 = "PreferencesWindow";
        public static readonly string LocalizedText05  = "PasswordGenerator";
        public static readonly string LocalizedText06  = "RecentWindow";
        public static readonly string LocalizedText07    = "NewConnectionWindow";
        public static readonly string LocalizedText08   = "WindowPassword";
        public static readonly string LocalizedText09   = "SearchWindow";
        public static readonly string LocalizedText10   = "ConfigsElevation";
        public static readonly string LocalizedText11   = "WindowsAuthentication";
        public static readonly string LocalizedText12   = "CredentialRepository";
 
        public static string BuildLink(string url)
        {
            return BuildLink(url, DefaultTarget);
        }
 
        public static string BuildLink(string url, string target)
        {
            if (target == null)
            {
                target = DefaultTarget;
            }
 
            var baseUrl = url;
            var query = string.Empty;
            if (url.Contains("?"))
            {
                var parts = url.Split(new string[] {"?"}, StringSplitOptions.None);
                baseUrl = parts[0];
                query = "&" + parts[1];
            }
 
            return string.Format("{0}?target={1}&locale={2}{3}", baseUrl, target, ApplicationHost.Application.CurrentCultureName, query);
        }
 
        public static void OpenLink(string url)
        {
            OpenLink(url, null);
        }
 
        public static void OpenLink(string url, string target)
        {
            // A null or empty URL is ignored without building a link or opening anything.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
 
            url = BuildLink(url, target);
 
            try
			{
				// Process.Start is given the built URL rather than a file path, so the system
				// picks the application that opens it.
				System.Diagnostics.Process.Start(url);
			}
			catch (Exception ex)
			{
                // The failure is logged and shown with the full built URL appended to the error
                // message, and nothing is rethrown.
                ConnectionLogHelper.LogError(ex, true);
                var shown = AppServices.Dialogs.ShowMessage(ErrorMessages.UnableToOpenTheUrl + url, false);
            }
        }
    }
}
