/*
 * Registers a document session add-on for office files, with a fixed identifier, name,
 * description, search keywords and two images. It reports support for both embedded and external
 * sessions in the Document category but provides no editor, because CreateEditor throws
 * PlatformNotSupportedException.
 */
using App.Connections;
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using System;
using System.Windows.Forms;

namespace RemoteDesktopManager.AddOn.OfficeAddOn
{
    public class OfficeAddOn : BaseSessionAddOn3
    {
        public static string ADDON_ID;

        public override Guid AddOnID
        {
            get
            {
                return new Guid("8B342268-1D1C-4941-A1ED-E1BDC61DE0F6");
            }
        }

        /// <summary>
        /// Throws on every call instead of returning an editor, so callers that request one must
        /// handle PlatformNotSupportedException.
        /// </summary>
        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        public override string AddOnDescription
        {
            get
            {
                return "Addon to open office documents.";
            }
        }

        /// <summary>
        /// Returning true here and in SupportExternal lets the host offer this add-on in either
        /// session mode.
        /// </summary>
        public override bool SupportEmbedded
        {
            get
            {
                return true;
            }
        }

        public override bool SupportExternal
        {
            get
            {
                return true;
            }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.Document;
            }
        }

        public override string Name
        {
            get
            {
                return "Office Documents";
            }
        }

        /// <summary>
        /// A new array is built on each read, so changes a caller makes to it never reach later
        /// reads.
        /// </summary>
        public override string[] Keywords
        {
            get
            {
                return new string[] { "document", "word", "powerpoint", "excel", "office" };
            }
        }

        public override ImageResource SmallImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.DocumentOfficeSmall);
            }
        }

        public override ImageResource LargeImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.DocumentOfficeLarge);
            }
        }
    }
}
