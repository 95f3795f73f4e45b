/*
 * Drives the Cisco AnyConnect application through generated AppleScript to connect and disconnect
 * a VPN, and reads or rewrites its settings held in an XML parameters string. Open and Close first
 * locate the application and check accessibility trust. They then build a script line by line from
 * string-table fragments, run it with NSAppleScript and show any script error in a dialog. Open
 * splices the host, group, user name, password and timeout from the parsed configuration into that
 * script, escaping the text values first. The Get and Set methods each parse the XML anew, and a
 * Set returns fresh XML rather than storing it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using MonoMac.Foundation;

namespace RemoteDesktopManager.AddOn.VPNAddOn
{
    public class CiscoAnyConnectVPNAddOn : BaseVPNAddOn3
    {
        #region Constructors

        public CiscoAnyConnectVPNAddOn()
        {
        }

        #endregion

        #region Properties

        public override string AddOnDescription
        {
            get { return "Support vpn connection for Cisco AnyConnect."; }
        }

        public override Guid AddOnID
        {
            get
            {
                // A new Guid is built from the same fixed text on every get, so all calls return
                // equal values.
                return new Guid("BDA09C05-BDD4-4A29-A683-91E07E7C4103");
            }
        }

        public override string AddOnVersion
        {
            // Reports the version of the assembly that holds this class, not the version of the
            // installed AnyConnect application.
            get { return this.GetType().Assembly.GetName().Version.ToString(); }
        }

        public override ImageResource LargeImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.CiscoAnyConnectVPNLarge);
            }
        }

        public override string Name
        {
            get
            {
                return "Cisco AnyConnect VPN";
            }
        }

        public override ImageResource SmallImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.CiscoAnyConnectVPNSmall);
            }
        }

        public override bool SupportCredentials
        {
            get { return true; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false when the application cannot be found or accessibility is not trusted, and
        /// true once the script has run, even if the script reported an error that was then shown
        /// to the user.
        /// </summary>
        public override bool Close(string vpnName, string parameters)
        {
            // The application is looked up by the display text from Name, so changing Name changes
            // the lookup.
            string path = AppServices.ApplicationLocator.FindPath(this.Name);

            // A null, empty or whitespace path, or one that contains the string-table text, counts
            // as not installed, and the error message includes Name.
            if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.Contains(StringTable.Get(549631)))
            {
                AppServices.Dialogs.ShowError(string.Format(ErrorMessages.UnableToFindTheXApplicationMakeSureItSInstalled, this.Name), false);
                return false;
            }

            // Without accessibility trust the method stops here and returns false, showing no
            // dialog of its own.
            if (!ApplicationHost.IsAccessibilityTrusted())
            {
                return false;
            }

            // Each AppendLine adds one script line, so the order of these calls is the order of
            // the script's lines, and the bare AppendLine calls insert blank lines between its
            // blocks.
            var applescript = new StringBuilder();

            applescript.AppendLine(StringTable.Get(574152));
            applescript.AppendLine(StringTable.Get(574306));
            applescript.AppendLine(StringTable.Get(574321));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(574334));
            applescript.AppendLine(StringTable.Get(574401));
            applescript.AppendLine(StringTable.Get(574512));
            applescript.AppendLine(StringTable.Get(574543));
            applescript.AppendLine(StringTable.Get(574600));
            applescript.AppendLine(StringTable.Get(574621));
            applescript.AppendLine(StringTable.Get(574640));

            var script = new NSAppleScript(applescript.ToString());
            NSDictionary errors;
            // NSAppleScript leaves the error dictionary null on success; on failure the entry read
            // through StringConstant8 is shown as the error text.
            script.ExecuteAndReturnError(out errors);

            if (errors != null)
            {
                var error = errors.ValueForKey(FrameworkStringConstants.StringConstant8).ToString();
                AppServices.Dialogs.ShowError(error, false);
            }

            return true;
        }

        /// <summary>
        /// Each Get parses the whole XML again and returns one field; no parsed configuration is
        /// kept between calls.
        /// </summary>
        public override string GetDomain(string parameters)
        {
            var conf = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            return conf.Domain;
        }

        public override string GetHost(string parameters)
        {
            var conf = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            return conf.Host;
        }

        public override string GetPassword(string parameters)
        {
            var conf = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            return conf.Password;

        }

        public override string GetUserName(string parameters)
        {
            var conf = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            return conf.UserName;
        }

        /// <summary>
        /// Every return path yields null, so success or failure reaches the user only through the
        /// error dialogs.
        /// </summary>
        public override HostAvailabilityResult Open(string parameters)
        {
            string path = AppServices.ApplicationLocator.FindPath(this.Name);

            if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.Contains(StringTable.Get(549631)))
            {
                AppServices.Dialogs.ShowError(string.Format(ErrorMessages.UnableToFindTheXApplicationMakeSureItSInstalled, this.Name), false);
                return null;
            }

            if (!ApplicationHost.IsAccessibilityTrusted())
            {
                return null;
            }

            // A null configuration from FromXml ends the call before any script is built.
            var config = CiscoAnyConnectVPNConfiguration.FromXml(parameters);

            if (config == null)
            {
                return null;
            }

            var applescript = new StringBuilder();

            applescript.AppendLine(StringTable.Get(574657));
            applescript.AppendLine(StringTable.Get(574774));
            applescript.AppendLine(StringTable.Get(574640));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(574793));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(574808));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(574843));
            applescript.AppendLine(StringTable.Get(574878));
            applescript.AppendLine(StringTable.Get(575088));
            applescript.AppendLine(StringTable.Get(575105));
            applescript.AppendLine(StringTable.Get(575164));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(575185));
            applescript.AppendLine(StringTable.Get(575250));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(575287));
            applescript.AppendLine(StringTable.Get(575324));
            applescript.AppendLine(StringTable.Get(575544));
            applescript.AppendLine(StringTable.Get(575563));
            applescript.AppendLine(StringTable.Get(575624));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(575647));
            applescript.AppendLine(StringTable.Get(575708));
            applescript.AppendLine(StringTable.Get(575725));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(574401));
            // The host is escaped and placed between two fragments, so a quote or backslash in it
            // stays inside the script's string literal.
            applescript.AppendLine(StringTable.Get(575740) + EscapeAppleScriptString(config.Host) + StringTable.Get(575769));
            applescript.AppendLine(StringTable.Get(575794));
            applescript.AppendLine(StringTable.Get(574621));
            applescript.AppendLine();
            // The timeout is written as its plain ToString text, without escaping or quoting.
            applescript.AppendLine(StringTable.Get(575831) + config.ConnectionTimeout.ToString());
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(575287));
            applescript.AppendLine(StringTable.Get(575866));
            applescript.AppendLine(StringTable.Get(575544));
            applescript.AppendLine(StringTable.Get(575563));
            applescript.AppendLine(StringTable.Get(575624));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(575647));
            applescript.AppendLine(StringTable.Get(575708));
            applescript.AppendLine(StringTable.Get(575725));
            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(574401));

            // The five-line group block is added only when a group is set; with no group the
            // script goes straight on to the credential lines.
            if (!string.IsNullOrEmpty(config.Group))
            {
                applescript.AppendLine(StringTable.Get(576086));
                applescript.AppendLine(StringTable.Get(576155));
                applescript.AppendLine(StringTable.Get(576172));
                applescript.AppendLine(StringTable.Get(576197) + EscapeAppleScriptString(config.Group) + StringTable.Get(576236));
                applescript.AppendLine(StringTable.Get(574600));
            }

            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(575544));
            // The user name and password lines are each added only when that value is non-empty,
            // so a missing value leaves that step out of the script instead of sending empty text.
            if (!string.IsNullOrEmpty(config.UserName))
            {
                applescript.AppendLine();
                applescript.AppendLine(StringTable.Get(576259) + EscapeAppleScriptString(config.UserName) + StringTable.Get(549328));
            }

            if (!string.IsNullOrEmpty(config.Password))
            {
                applescript.AppendLine();
                applescript.AppendLine(StringTable.Get(576348) + EscapeAppleScriptString(config.Password) + StringTable.Get(549328));
            }

            applescript.AppendLine();
            applescript.AppendLine(StringTable.Get(576437));
            applescript.AppendLine(StringTable.Get(574621));
            applescript.AppendLine(StringTable.Get(574640));

            var script = new NSAppleScript(applescript.ToString());
            NSDictionary errors;
            // As in Close, a script error is shown in a dialog but does not change the returned
            // value.
            script.ExecuteAndReturnError(out errors);

            if (errors != null)
            {
                var error = errors.ValueForKey(FrameworkStringConstants.StringConstant8).ToString();
                AppServices.Dialogs.ShowError(error, false);
            }

            return null;
        }

        /// <summary>
        /// Each Set parses parameters, replaces one field and returns the re-serialized XML; the
        /// change lasts only if the caller keeps the returned string.
        /// </summary>
        public override string SetDomain(string parameters, string domain)
        {
            var conf = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            conf.Domain = domain;
            return conf.ToXml();
        }

        public override string SetHost(string parameters, string host)
        {
            var conf = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            conf.Host = host;
            return conf.ToXml();
        }

        public override string SetPassword(string parameters, string password)
        {
            var conf = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            conf.Password = password;
            return conf.ToXml();
        }

        public override string SetUserName(string parameters, string userName)
        {
            var conf = CiscoAnyConnectVPNConfiguration.FromXml(parameters);
            conf.UserName = userName;
            return conf.ToXml();
        }

        /// <summary>
        /// A null process counts as exited; Refresh discards cached process information so that
        /// HasExited reflects the current state.
        /// </summary>
        public static bool HasExited(Process process)
        {
            if (process == null)
            {
                return true;
            }

            try
            {
                process.Refresh();
                return process.HasExited;
            }
            catch (Exception ex)
            {
                // Any exception from Refresh or HasExited is logged and the process is reported as
                // exited, so callers never receive the exception.
                AppServices.ErrorLogger.Log(ex);
                return true;
            }
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, because the reverse order would also
        /// double the backslash just added in front of each quote. For example, a"b\c becomes
        /// a\"b\\c. Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeAppleScriptString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        #endregion

        #region Fields

        public static string ADDON_ID;
        static private string APPLICATION_EXECUTABLE;
        static private string APPLICATION_NAME;
        static private string DEFAULT_PATH;

        #endregion
    }
}
