/*
 * Describes a VPN add-on to the host application by overriding BaseVPNAddOn3 members with a fixed
 * name, description, identifier and a pair of images. The static path properties and
 * GetConnections hold no state. Each path property returns an empty string, and GetConnections
 * ignores both arguments and returns a new empty list.
 */
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Microsoft.Win32;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Security.Principal;
using System.Windows.Forms;

namespace RemoteDesktopManager.AddOn.TheGreenBowVPNAddOn
{
    public class TheGreenBowVPNAddOn : BaseVPNAddOn3
    {
        public static string ADDON_ID;
        public static string ApplicationPath
        {
            get
            {
                return "";
            }
        }
        public static string InstallationPath
        {
            get
            {
                return "";
            }
        }
        public static string TempConnectionPath
        {
            get
            {
                return "";
            }
        }
        public static string TempFileName
        {
            get
            {
                return "";
            }
        }
        public override string Name
        {
            get
            {
                return "TheGreenBow VPN";
            }
        }
        public override string AddOnDescription
        {
            get
            {
                return "Addon to control TheGreenBow VPN";
            }
        }
        /// <summary>
        /// A new Guid is parsed from the same literal on each read, so repeated reads compare equal
        /// even though they are separate values.
        /// </summary>
        public override Guid AddOnID
        {
            get
            {
                return new Guid("{01C3DE91-5E3A-4AAD-A4DE-45F071F75D93}");
            }
        }
        /// <summary>
        /// Each read calls ImageLoader.LoadImage again with the small-image key, and LargeImage
        /// below does the same with its matching key.
        /// </summary>
        public override ImageResource SmallImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.VPNTheGreenBowVPNSmall);
            }
        }
        public override ImageResource LargeImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.VPNTheGreenBowVPNLarge);
            }
        }

        public static List<string> GetConnections(string encryptedPassword, bool forceRefresh)
        {
            return new List<string>();
        }
    }
}
