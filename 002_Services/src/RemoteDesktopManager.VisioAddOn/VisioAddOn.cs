/*
 * Declares a file-category session add-on for Visio documents that can open both embedded and as
 * an external process. It only describes itself: the description, name and keywords come from
 * StringTable by numeric key, and the images come from ImageLoader. This class overrides no
 * connect or editor logic.
 */
using System;
using System.IO;

using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using System.IO.Compression;

namespace RemoteDesktopManager.AddOn.VisioAddOn
{
    public class VisioAddOn : BaseSessionAddOn3
    {
        /// <summary>
        /// AddOnID parses its own copy of this GUID text, so both must be changed together.
        /// </summary>
        public static string ADDON_ID = "9FA3A82A-49CE-42F3-A704-39D101631A13";

        public VisioAddOn()
        {
            
        }

        public override string AddOnDescription
        {
            get { return StringTable.ReadString(553727);  }
        }

        public override System.Guid AddOnID
        {
            get { return new System.Guid("9FA3A82A-49CE-42F3-A704-39D101631A13"); }
        }

        public override Daldevel.RemoteDesktopManager.AddOn.SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.File;
            }
        }

        public override string[] Keywords
        {
            get
            {
                // A new array is built on each read, so a caller that changes it does not affect
                // later reads.
                return new string[] { StringTable.ReadString(552733), StringTable.ReadString(553827) };
            }
        }

        public override ImageResource LargeImage
        {
            get { return ImageLoader.LoadImage(ImageKeys.DocumentVisioLarge); }
        }

        public override string Name
        {
            get { return StringTable.ReadString(553840); }
        }


        public override ImageResource SmallImage
        {
            get { return ImageLoader.LoadImage(ImageKeys.DocumentVisioSmall); }
        }

        public override bool SupportEmbedded
        {
            get { return true; }
        }

        public override bool SupportExternal
        {
            get { return true; }
        }
    }
}
