/*
 * Batch action that turns a PuTTY connection into a terminal connection with a chosen protocol.
 * CreateContext prompts once for the target protocol and returns null if the dialog is canceled.
 * Perform expects those options and works on one connection at a time: it converts the PuTTY
 * settings, resets the PuTTY block, sets the new connection type and saves, all inside a
 * data-source batch.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class ConvertPuttyRebexToTerminalAction : ConnectionBatchAction
    {
		public ConvertPuttyRebexToTerminalAction()
		{
			LargeIcon = ImageLoader.LoadImage((ImageKeys.BatchActionConvertPuttyRebexToDaldevelTerminalSmall));
			Icon = ImageLoader.LoadImage((ImageKeys.BatchActionConvertPuttyRebexToDaldevelTerminalLarge));
		}
		
        public override BatchActionCategory Category
        {
            get { return BatchActionCategory.Miscellaneous; }
        }

        public override string Label
        {
            get { return Labels.mnuConvertPuttyRebexToDaldevelTerminal; }
        }

        public override bool IsApplicable(Connection c_connection, BatchActionArgs c_data)
        {
            return c_connection.ConnectionType == ConnectionType.Putty;
        }

        public override ActionOutcome Perform(Connection c_connection, BatchActionArgs c_data)
        {
            ActionOutcome k_result = new ActionOutcome();
            k_result.ConnectionId = c_connection.ID;
            // Status starts as Canceled, so the early return for missing options reports
            // cancellation rather than success.
            k_result.Status = BatchActionResultStatus.Canceled;


            // OpenBatch is paired with CloseBatch in the finally block, so the batch closes on the
            // early return and also when conversion or saving throws.
            ConnectionHelper.CurrentDataSource.OpenBatch();

            try
            {
                TerminalConversionOptions k_options = c_data as TerminalConversionOptions;
                // The cast yields null when c_data is null (a canceled prompt) or is some other
                // args type; the connection is then left unchanged and Flush is skipped.
                if (k_options == null)
                {
                    return k_result;
                }

                Daldevel.RemoteDesktopManager.BatchActionDaldevelTerminalConnectionType m_type = k_options.ConnectionType;
				// The terminal settings are built from the PuTTY block before that block is
				// replaced, and this order matters: swapping the two lines would convert an empty
				// PuttyConnection.
				c_connection.Terminal = ConnectionHelpers.ConvertPuttyToTerminal(c_connection.Putty);
				c_connection.Putty = new PuttyConnection();

				// The prompt choice maps to a connection type; for example, Terminal_SSH2 becomes
				// SSHShell and No_Protocol becomes TerminalNone.
				switch (m_type)
				{
					case BatchActionDaldevelTerminalConnectionType.No_Protocol : c_connection.ConnectionType = ConnectionType.TerminalNone;break;
					case BatchActionDaldevelTerminalConnectionType.Terminal_Telnet : c_connection.ConnectionType = ConnectionType.Telnet;break;
					case BatchActionDaldevelTerminalConnectionType.Terminal_SSH2 : c_connection.ConnectionType = ConnectionType.SSHShell;break;
					case BatchActionDaldevelTerminalConnectionType.Terminal_RLogin : c_connection.ConnectionType = ConnectionType.RLogin;break;
				}

                ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, c_connection, ConnectionDataSourceDestination.Default, true);

                k_result.Status = BatchActionResultStatus.Success;
            }
            finally
            {
                ConnectionHelper.CurrentDataSource.CloseBatch();
            }

            // Only the success path reaches this point, after the batch has closed.
            AppServices.Dialogs.Flush(false);

            return k_result;
        }

        public override BatchActionArgs CreateContext(Connection[] c_connectionsInitiallySelected)
        {
            TerminalPromptResult m_dialog = AppServices.Dialogs.PromptTerminalConversion();

            // A null context means nothing was chosen.
            if (m_dialog.Canceled)
            {
                return null;
            }

            TerminalConversionOptions k_result = new TerminalConversionOptions();
            k_result.ConnectionType = m_dialog.TargetType;
            return k_result;
        }
    }
}
