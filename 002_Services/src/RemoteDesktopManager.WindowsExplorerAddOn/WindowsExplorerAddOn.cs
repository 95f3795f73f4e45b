/*
 * Opens a folder in Windows Explorer as an external session, and reads or writes the session's
 * settings. Every accessor parses the XML parameters string with
 * WindowsExplorerConfiguration.FromXml. Each setter changes one field and returns the
 * re-serialized XML, so callers must keep the returned string. ConnectExternal opens the user's
 * Documents folder instead when remote mode is set or the configured folder does not exist.
 */
using System;
using System.IO;

using Daldevel.RemoteDesktopManager;
using System.Diagnostics;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using System.Windows.Forms;

namespace RemoteDesktopManager.AddOn.WindowsExplorerAddOn
{
    /// <summary>
    /// Open a Windows Explorer window
    /// </summary>
    public class WindowsExplorerAddOn : BaseSessionAddOn4
    {
        public static string ADDON_ID = "E8057C05-B2E9-4B04-BDDF-EF61D6992128";

        public WindowsExplorerAddOn()
        {
            
        }

        /// <summary>
        /// Wraps str in quote on both sides. For example, QuoteString(@"C:\My Files") gives
        /// "\"C:\My Files\"", and a null str yields just the two quotes.
        /// </summary>
        public static string QuoteString(string str, string quote)
        {
            return quote + str + quote;
        }

        public static string QuoteString(string str)
        {
            return QuoteString(str, "\"");
        }

        public override string AddOnDescription
        {
            get 
            {
                return "Open a local or network folder in Windows Explorer"; 
            }
        }

        public override Guid AddOnID
        {
            get { return new Guid("E8057C05-B2E9-4B04-BDDF-EF61D6992128"); }
        }

        public override string[] Keywords
        {
            get
            {
                return new string[] { "WindowsExplorer" };
            }
        }

        public override ImageResource LargeImage
        {
            get { return ImageLoader.LoadImage(ImageKeys.SessionExplorerLarge); }
        }

        public override string Name
        {
            get { return "Explorer"; }
        }

        public override ImageResource SmallImage
        {
            get { return ImageLoader.LoadImage(ImageKeys.SessionExplorerSmall); }
        }

        public override bool SupportCredentialRepository
        {
            get { return true; }
        }

        public override bool SupportCredentials
        {
            get { return true; }
        }

        public override bool SupportEmbedded
        {
            get { return true; }
        }

        public override Process ConnectExternal(string parameters)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);

            // Remote mode only shows a note to the user; Explorer still opens on Documents, and
            // that process is returned.
            if (conf.UseRemote)
            {
                AppServices.Dialogs.ShowNote(Labels.lblFeatureNotSupported);

                return Process.Start("explorer.exe", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            }   

            // Directory.Exists is false for a null, empty or missing path, and each of these falls
            // through to the Documents folder.
            if(Directory.Exists(conf.Folder))
            {
                // Quoting keeps a path with spaces as a single argument to explorer.exe.
                string folder = QuoteString(conf.Folder);
                return Process.Start("explorer.exe", folder); 
            }

            return Process.Start("explorer.exe", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
        }

        public override IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            return base.CreateEmbeddedFrame(parameters);
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            // This add-on has no editor, so any caller of CreateEditor gets
            // PlatformNotSupportedException.
            throw new PlatformNotSupportedException();
        }

        /// <summary>
        /// The getters parse parameters again on every call; nothing is cached between calls.
        /// </summary>
        public override string GetDomain(string parameters)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);
            return conf.Domain;
        }

        public override string GetHost(string parameters)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);
            return conf.Host;
        }

        public override string GetPassword(string parameters)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);
            return conf.Password;
        }

        public override string GetUserName(string parameters)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);
            return conf.UserName;
        }

        public override string SetDomain(string parameters, string domain)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);
            conf.Domain = domain;
            // A new XML string is returned, and the parameters string passed in stays as it was.
            return conf.ToXml();
        }

        public override string SetHost(string parameters, string host)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);
            // The host value is stored as the folder that ConnectExternal opens.
            conf.Folder = host;
            return conf.ToXml();
        }

        public override string SetPassword(string parameters, string password)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);
            conf.Password = password;
            return conf.ToXml();
        }

        public override string SetUserName(string parameters, string userName)
        {
            WindowsExplorerConfiguration conf = WindowsExplorerConfiguration.FromXml(parameters);
            conf.UserName = userName;
            return conf.ToXml();
        }
    }
}
