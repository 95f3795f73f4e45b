/*
 * Launches and inspects SecureCRT sessions for the host application, and the connection settings
 * travel as XML that SecureCRTConfiguration reads and writes. ConnectExternal finds the install
 * folder through the registry uninstall entry, turns the settings into a command line and starts
 * SecureCRT.exe. GetHost finds a session's host by reading that session's .ini file, either in the
 * configured shared folder or in the user profile folder named in Protocols.ini. SetUserName and
 * SetPassword change one field and return the re-serialized XML, so callers must store the
 * returned string.
 */
using App.Connections;
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using MonoMac.Foundation;
using Microsoft.Win32;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.Principal;
using System.Windows.Forms;

namespace RemoteDesktopManager.AddOn.SecureCRTAddOn
{
    public class SecureCRTAddOn : BaseSessionAddOn3
    {
        public static string ADDON_ID;

        public override Guid AddOnID
        {
            get
            {
                return new Guid("{20316338-514c-47f4-9892-8b4b35eb0ec1}");
            }
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.Terminal;
            }
        }

        public override string AddOnDescription
        {
            get
            {
                return "Addon to add supports for SecureCRT terminal.";
            }
        }

        public override bool SupportEmbedded
        {
            get
            {
                return true;
            }
        }

        public override bool SupportPreConnect
        {
            get
            {
                return true;
            }
        }

        public override string Name
        {
            get
            {
                return "SecureCRT";
            }
        }

        public override ImageResource SmallImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.SecureCRTSmall);
            }
        }

        public override ImageResource LargeImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.SecureCRTLarge);
            }
        }

        /// <summary>
        /// Gets the SecureCRT user profile folder read from Protocols.ini.
        /// </summary>
        public static string LocalSessionFolder
        {
            // Reads Protocols.ini under the current user's Library folder as a property list and
            // returns its "User Profile Files" value. A missing or unreadable file or an absent
            // key gives an empty string, which GetHostName treats as no folder and answers with
            // null.
            get
            {
                var path = "/Users/" + Environment.UserName + "/Library/Application Support/SecureCRT/Config/Protocols.ini";
                NSDictionary Protocols = NSDictionary.FromFile(path);
                if (Protocols != null)
                {
                    var profileFolder = Protocols.ValueForKey((NSString)"User Profile Files");
                    if (profileFolder != null)
                    {
                        return profileFolder.ToString();
                    }
                }
                return string.Empty;
            }
        }

        public override Process ConnectExternal(string parameters)
        {
            // Retrieve the SecureCRT path
            var securecrtExecutableFolder = AppServices.ApplicationLocator.GetRegistryUninstallPath("SecureCRT");
            // Stops with a warning and a null process when the uninstall lookup finds nothing,
            // finds only whitespace, or returns a path containing the StringTable 549631 text.
            if (string.IsNullOrEmpty(securecrtExecutableFolder) || securecrtExecutableFolder.Trim().Length == 0 || securecrtExecutableFolder.Contains(StringTable.Get(549631)))
            {
                AppServices.Dialogs.ShowWarning(string.Format(ErrorMessages.UnableToFindTheXApplicationMakeSureItSInstalled, "SecureCRT"), false);
                return null;
            }

            SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);

            // Build the session attributes
            var argumentBuilder = new ProcessArgumentBuilder("ssh");
            if (configuration.NewTab) { argumentBuilder.AddSwitch("ot"); }
            // Only one trailing backslash is stripped before the folder is expanded and quoted, so
            // C:\Shared\ becomes C:\Shared while C:\Shared\\ keeps one.
            if (!string.IsNullOrEmpty(configuration.SharedSessionsDirectory)) 
            {
                if (configuration.SharedSessionsDirectory.EndsWith(@"\"))
                {
                    configuration.SharedSessionsDirectory = configuration.SharedSessionsDirectory.Remove(configuration.SharedSessionsDirectory.Length - 1);
                }
                argumentBuilder.AddSwitchAndValue("cfgpath", ProcessArgumentBuilder.QuoteString(AppServices.PathFormatting.ExpandEnvironmentVariableKnownFolders(configuration.SharedSessionsDirectory))); 
            }
            // The session name switch is always added, even when SessionName is empty, while the
            // user name and password switches are added only when they are set.
            argumentBuilder.AddSwitchAndValue("s", ProcessArgumentBuilder.QuoteString(configuration.SessionName));
            
            if (!string.IsNullOrEmpty(configuration.UserName)) { argumentBuilder.AddSwitchAndValue("l", ProcessArgumentBuilder.QuoteString(configuration.UserName)); }
            if (!string.IsNullOrEmpty(configuration.Password)) { argumentBuilder.AddSwitchAndValue("pw", ProcessArgumentBuilder.QuoteString(configuration.Password)); }

            // Try to find a SecureCRT install
            var path = Path.Combine(securecrtExecutableFolder, "SecureCRT.exe");
            // The executable check comes after the arguments are built, so a missing SecureCRT.exe
            // reports an error and returns null without starting anything.
            if (!File.Exists(path))
            {
                AppServices.Dialogs.ShowError(ErrorMessages.UnableToFindTheExecutable, false);
                return null;
            }
            // String concatenation turns the builder into text, and a null OtherParameters
            // concatenates as empty, which leaves only a trailing space.
            return Process.Start(path, argumentBuilder + " " + configuration.OtherParameters);
        }

        /// <summary>
        /// Returns every running process named SecureCRT, not only the ones this add-on started,
        /// and returns an empty array when none are running.
        /// </summary>
        public override Process[] GetOpenedConnections()
        {
            List<Process> processList = new List<Process>();
            Process[] procList = Process.GetProcessesByName("SecureCRT");
            if (procList.Length > 0)
            {
                processList.AddRange(procList);
            }
            return processList.ToArray();
            
        }

        /// <summary>
        /// With no shared folder, the host comes from the user profile folder named in
        /// Protocols.ini. Otherwise, environment variables and known folders in the shared folder
        /// path are expanded first.
        /// </summary>
        public override string GetHost(string parameters)
        {
            SecureCRTConfiguration config = SecureCRTConfiguration.FromXml(parameters);
            if (string.IsNullOrEmpty(config.SharedSessionsDirectory))
            {
                return GetHostName(LocalSessionFolder, config.SessionName);
            }
            else
            {
                return GetHostName(AppServices.PathFormatting.ExpandEnvironmentVariableKnownFolders(config.SharedSessionsDirectory), config.SessionName);
            }
        }

        /// <summary>
        /// Parses the stored XML, replaces only the user name and returns the re-serialized XML.
        /// The string passed in is not changed, so callers must keep the result, and SetPassword
        /// below works the same way for the password.
        /// </summary>
        public override string SetUserName(string parameters, string userName)
        {
            SecureCRTConfiguration config = SecureCRTConfiguration.FromXml(parameters);
            config.UserName = userName;
            return config.ToXml();
        }

        public override string SetPassword(string parameters, string password)
        {
            SecureCRTConfiguration config = SecureCRTConfiguration.FromXml(parameters);
            config.Password = password;
            return config.ToXml();
        }
        
        /// <summary>
        /// Unlike the instance GetHost, this overload passes a non-empty shared folder through
        /// without expanding environment variables.
        /// </summary>
        public static string GetHost(string sharedSessionsDirectory, string sessionName)
        {
            if (string.IsNullOrEmpty(sharedSessionsDirectory))
            {
                return GetHostName(LocalSessionFolder, sessionName);
            }
            else
            {
                return GetHostName(sharedSessionsDirectory, sessionName);
            }
        }

        /// <summary>
        /// Looks for profilePath\Sessions\profileName.ini. Returns null for an empty argument, a
        /// missing folder or file, no matching line, an empty value, or any exception while
        /// reading.
        /// </summary>
        private static string GetHostName(string profilePath, string profileName)
        {
            try
            {
                if (string.IsNullOrEmpty(profilePath))
                    return null;

                if (string.IsNullOrEmpty(profileName))
                    return null;

                profilePath = Path.Combine(profilePath, "Sessions");

                if (!Directory.Exists(profilePath))
                    return null;

                var sessionPath = Path.Combine(profilePath, profileName + ".ini");

                if (!File.Exists(sessionPath))
                    return null;
                string[] fileContent = File.ReadAllLines(sessionPath);
                foreach (string line in fileContent)
                {
                    // The match ignores case, and the value is everything after the first '=',
                    // trimmed, so the line S:"Hostname"=server01 gives server01. A matching line
                    // without '=' is skipped and scanning continues.
                    if (line.ToUpper().StartsWith("S:\"HOSTNAME\""))
                    {
                        if (line.Contains("="))
                        {
                            string host = line.Substring(line.IndexOf("=") + 1).Trim();
                            if (string.IsNullOrEmpty(host))
                                return null;
                           
                            return host;
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }

        }
    }
}
