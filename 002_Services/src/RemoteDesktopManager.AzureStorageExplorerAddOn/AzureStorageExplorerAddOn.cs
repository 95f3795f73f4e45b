/*
 * Registers a session add-on with a fixed identifier, a name and a description that share one
 * label, and small and large images loaded by key. It offers no editor: CreateEditor throws
 * PlatformNotSupportedException, so any caller that asks for one must handle that exception.
 */
using App.Connections;
using Daldevel.RemoteDesktopManager.Business;
using Microsoft.Win32;
using RemoteDesktopManager.AddOn;
using System;
using System.Resources;
using System.Security.Principal;
using System.Windows.Forms;

namespace RemoteDesktopManager.AddOn.AzureStorageExplorerAddOn
{
    public class AzureStorageExplorerAddOn : BaseSessionAddOn3
    {
        public override Guid AddOnID
        {
            get
            {
                return new Guid("11A721F3-B869-4AA4-9948-D0A3BFE76705");
            }
        }

        /// <summary>
        /// Throws on every call rather than returning null, so an editor for this add-on cannot be
        /// built here.
        /// </summary>
        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        public override string AddOnDescription
        {
            get
            {
                return "Azure Storage Explorer";
            }
        }

        public override string Name
        {
            get
            {
                return "Azure Storage Explorer";
            }
        }

        public override ImageResource SmallImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.SessionAzureStorageSmall);
            }
        }

        public override ImageResource LargeImage
        {
            get
            {
                return ImageLoader.LoadImage(ImageKeys.SessionAzureStorageLarge);
            }
        }
    }
}
