/*
 * Batch action for web-browser connections that sets the autofill user name and password control
 * ids to fixed values read from the string table and saves the connection. Unlike discovery, it
 * never loads the page, so it reports Success whenever the save does not throw. The form and
 * submit control ids are left unchanged. Work is wrapped in a UI update batch that is closed in
 * finally. The main form is refreshed afterwards.
 */
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using System.Drawing;
using System.ComponentModel;
using Daldevel.Server.ApiWrapper;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
    public class AutomaticAutofillWebAction : ConnectionBatchAction
    {
        #region Constructors & Destructors

        public AutomaticAutofillWebAction()
        {
            this.LargeIcon = ImageLoader.LoadImage(ImageKeys.BatchActionAutomaticAutofillWebSmall);
            this.Icon = ImageLoader.LoadImage(ImageKeys.BatchActionAutomaticAutofillWebLarge);
        }

        #endregion

        #region Methods

        public override bool IsApplicable(Daldevel.RemoteDesktopManager.Business.Connection connection, BatchActionArgs data)
        {
            return connection.ConnectionType == ConnectionType.WebBrowser;
        }

        #endregion

        #region Properties

        public override BatchActionCategory Category
        {
            get
            {
                return BatchActionCategory.Utilities;
            }
        }

        public override string Label
        {
            get
            {
                return Labels.mnuAutomaticAutofillWeb;
            }
        }

        public override ActionOutcome Perform(Daldevel.RemoteDesktopManager.Business.Connection connection, BatchActionArgs data)
        {
            var result = new ActionOutcome { ConnectionId = connection.ID, Status = BatchActionResultStatus.Undefined };
            AppServices.UiState.UiUpdates.OpenBatch();
            try
            {
                // Both ids come from fixed string table entries, so every connection processed
                // gets the same pair of values.
                connection.Web.UserNameControlId = StringTable.ReadString(560001);
                connection.Web.PasswordControlId = StringTable.ReadString(560022);

                AppServices.UiState.SaveConnection(AppServices.UiState.UiUpdates, connection, ConnectionDataSourceDestination.Default);
                // Success is only reached after SaveConnection returns; if the save throws, the
                // exception escapes after CloseBatch runs.
                result.Status = BatchActionResultStatus.Success;
            }
            finally
            {
                AppServices.UiState.UiUpdates.CloseBatch();
            }
            // The refresh follows the finally block, so it is skipped when an exception escapes.
            AppServices.Dialogs.MainForm.Refresh(false);
            return result;
        }
        #endregion
    }
}
