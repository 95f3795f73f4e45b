/*
 * Runs an ARP lookup on a connection's host and, when a MAC address is found, stores it in the
 * connection's metadata and saves the connection; otherwise it reports a warning. The work runs
 * inside a data source batch, and the main form refreshes afterwards.
 */
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
    public class DetectMacAddressesAction : ConnectionBatchAction
    {

        public DetectMacAddressesAction()
        {
            this.LargeIcon = ImageLoader.LoadImage(ImageKeys.BatchActionDetectMacAddressesSmall);
            this.Icon = ImageLoader.LoadImage(ImageKeys.BatchActionDetectMacAddressesLarge);
        }

        public override string Label
        {
            get
            {
                return Labels.mnuDetectMacAddresses;
            }
        }

        /// <summary>
        /// Accepts every connection, whatever its type or arguments.
        /// </summary>
        public override bool IsApplicable(Daldevel.RemoteDesktopManager.Business.Connection connection, BatchActionArgs data)
        {
            return true;
        }

        public override ActionOutcome Perform(Daldevel.RemoteDesktopManager.Business.Connection connection, BatchActionArgs data)
        {
            var result = new ActionOutcome { ConnectionId = connection.ID, Status = BatchActionResultStatus.Undefined };
            // The finally block closes this batch even when the lookup or the save throws.
            ConnectionHelper.CurrentDataSource.OpenBatch();
            try
            {
                var resultLog = HostUtilities.GetArpMessage(connection.Host);
                var mac = HostUtilities.GetDetectedMacAddressFromMessage(resultLog);
                // A null or empty result leaves the connection unchanged and is reported as
                // SuccessWithWarning rather than as a failure.
                if (!string.IsNullOrEmpty(mac))
                {
                    connection.MetaInformation.MAC = mac;
                    ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, connection, ConnectionDataSourceDestination.Default, true);
                    result.Status = BatchActionResultStatus.Success;
                }
                else
                {
                    result.Message = ErrorMessages.MacAddressCouldNotBeDetected;
                    result.Status = BatchActionResultStatus.SuccessWithWarning;
                }
            }
            finally
            {
                ConnectionHelper.CurrentDataSource.CloseBatch();
            }

            // Runs after the batch is closed, once per performed connection.
            AppServices.Dialogs.MainForm.Refresh(false);
            return result;
        }

    }
}
