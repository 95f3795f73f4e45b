using System;
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using App.Connections;

namespace RemoteDesktopManager.AddOn.VmrcAddon
{
    /// <summary>
    /// Session add-on that declares external launch only, with credentials and
    /// credential-repository support, no embedded frame and no pre-connect.
    /// </summary>
    public class VMwareVmrcAddOn : BaseSessionAddOn4
    {
        /// <summary>
        /// Id of the Add-On
        /// </summary>
        public static string ADDON_ID = "B91321DD-FE48-43B7-BEA5-E6DC161451A2";
        /// <summary>
        /// Name of the Add-On
        /// </summary>
        public static string ADDON_NAME = "VMWare (RDM)";

        /// <summary>
        /// Initialize the object
        /// </summary>
        public VMwareVmrcAddOn()
        {

        }

        /// <summary>
        /// Gets the add-on description
        /// </summary>
        public override string AddOnDescription
        {
            get { return "VMWare Remote Console integration"; }
        }

        /// <summary>
        /// Gets the add-on ID
        /// </summary>
        public override Guid AddOnID
        {
            // ADDON_ID is a public, writable static that is parsed on every read. A changed value
            // changes the ID, and a malformed one makes the Guid constructor throw
            // FormatException.
            get { return new Guid(ADDON_ID); }
        }

        /// <summary>
        /// Gets the add-on version
        /// </summary>
        public override string AddOnVersion
        {
            get
            {
                // This is the version of the assembly that contains this class, read by reflection
                // on each call.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Gets the session add-on connection custom category.
        /// </summary>
        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.Remote;
            }
        }


        /// <summary>
        /// Gets a large glyph to use to identify the session add-on
        /// </summary>
        public override ImageResource LargeImage
        {
            get { return ImageLoader.LoadImage(ImageKeys.SessionVMRCLarge); }
        }

        /// <summary>
        /// Gets the name of the session add-on
        /// </summary>
        public override string Name
        {
            // This repeats the ADDON_NAME literal rather than reading the field, so changing one
            // leaves the other as it was.
            get { return "VMWare (RDM)"; }
        }

        /// <summary>
        /// Gets a small glyph to use to identify the session add-on
        /// </summary>
        public override ImageResource SmallImage
        {
            get { return ImageLoader.LoadImage(ImageKeys.SessionVMRCSmall); }
        }

        /// <summary>
        /// Gets a boolean indicating if session add-on support credential repository
        /// </summary>
        public override bool SupportCredentialRepository
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a boolean indicating if session add-on use account
        /// </summary>
        public override bool SupportCredentials
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a boolean indicating if session add-on support embedded frame
        /// </summary>
        public override bool SupportEmbedded
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a boolean indicating if session add-on support external process
        /// </summary>
        public override bool SupportExternal
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a boolean indicating session can be prelaunched in the background
        /// </summary>
        public override bool SupportPreConnect
        {
            get { return false; }
        }
    }
}
