/*
 * Registers a document session add-on for viewing PDF files, with a fixed identifier, name,
 * description and two images. It reports embedded and external support in the Document category
 * and throws PlatformNotSupportedException instead of creating an editor.
 */
using App.Connections;
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using System;
using System.Windows.Forms;

namespace RemoteDesktopManager.AddOn.PDFAddOn
{
    public class PDFAddOn : BaseSessionAddOn3
    {
        public static string ADDON_ID;

        public override Guid AddOnID
        {
            get
            {
                return new Guid("BB76DE58-9743-4293-8E21-5FE8550C3FDE");
            }
        }

        /// <summary>
        /// No editor is available: every call throws, so callers must catch
        /// PlatformNotSupportedException.
        /// </summary>
        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        public override string AddOnDescription
        {
            get
            {
                return "Addon to view pdf documents.";
            }
        }

        /// <summary>
        /// Both this and SupportExternal return true, so the host may open the document in either
        /// mode.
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
                return "PDF Document";
            }
        }

        /// <summary>
        /// Both keywords are looked up in StringTable on each read and returned in a fresh
        /// two-element array, so edits to a returned array do not persist.
        /// </summary>
        public override string[] Keywords
        {
            get
            {
                return new string[] { StringTable.Get(552932), StringTable.Get(552943) };
            }
        }

        public override ImageResource SmallImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.DocumentPDFSmall);
            }
        }

        public override ImageResource LargeImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.DocumentPDFLarge);
            }
        }
    }
}
