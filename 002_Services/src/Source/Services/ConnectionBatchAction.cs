/*
 * Base batch action over connections whose defaults do nothing: no category or label, no
 * connection applicable, no outcome from Perform, and empty args from CreateContext, the type
 * IsApplicable and Perform take. Subclasses override these, and Execute only opens the options
 * dialog.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class ConnectionBatchAction
    {
        /// <summary>
        /// Both icon fields start from the same large batch-edit image, and subclasses can replace
        /// them through the protected setters.
        /// </summary>
        private ImageResource m_Image = ImageLoader.LoadImage(ImageKeys.RibbonEditBatchLarge);
        private ImageResource m_ImageSmall = ImageLoader.LoadImage(ImageKeys.RibbonEditBatchLarge);

        public virtual BatchActionCategory Category => BatchActionCategory.None;
        public ImageResource Icon { get => m_Image; protected set => m_Image = value; }
        public virtual string Label => null;
        public ImageResource LargeIcon { get => m_ImageSmall; protected set => m_ImageSmall = value; }

        public virtual bool IsApplicable(Connection connection, BatchActionArgs args)
        { 
            // With false as the default, an action applies to a connection only if a subclass
            // overrides this.
            return false;
        }

        public virtual void Execute(ActionOptions options)
        {
            AppServices.Dialogs.ShowOptions(options);
        }

        public virtual ActionOutcome Perform(Connection connection, BatchActionArgs args)
        {
            return null;
        }

        public virtual BatchActionArgs CreateContext(Connection[] connections)
        {
            return new BatchActionArgs();
        }
    }
}
