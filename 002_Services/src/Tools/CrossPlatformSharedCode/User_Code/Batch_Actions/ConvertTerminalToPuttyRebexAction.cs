/*
 * Batch action that converts a terminal-subtype connection back into a PuTTY connection.
 * CreateContext prompts once for a PuTTY or Rebex mode and returns PuttyRebexConversionOptions, or
 * null when the dialog is canceled. Perform copies the terminal settings into a new PuTTY block,
 * clears the terminal block and sets the type to Putty. It then stores the chosen mode in SubMode
 * and saves, all within a data-source batch.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class ConvertTerminalToPuttyRebexAction : ConnectionBatchAction
    {
	
   		public ConvertTerminalToPuttyRebexAction()
		{
			LargeIcon = ImageLoader.LoadImage((ImageKeys.BatchActionConvertDaldevelTerminalToPuttyRebexSmall));
			Icon = ImageLoader.LoadImage((ImageKeys.BatchActionConvertDaldevelTerminalToPuttyRebexLarge));
		}
		
        public override BatchActionCategory Category
        {
            get { return BatchActionCategory.Miscellaneous; }
        }

        public override string Label
        {
            get { return Labels.mnuConvertDaldevelTerminalToPuttyRebex; }
        }

        public override bool IsApplicable(Connection c_connection, BatchActionArgs c_data)
        {
            return TerminalConnection.IsTerminalSubType(c_connection.ConnectionType);
        }

        public override ActionOutcome Perform(Connection c_connection, BatchActionArgs c_data)
        {
            ActionOutcome k_result = new ActionOutcome();
            k_result.ConnectionId = c_connection.ID;
            // Status stays Canceled unless the save completes, so a missing or wrong-typed context
            // is reported as canceled.
            k_result.Status = BatchActionResultStatus.Canceled;


            // CloseBatch in the finally block balances this call on every exit path, including
            // exceptions and the early return.
            ConnectionHelper.CurrentDataSource.OpenBatch();

            try
            {
                PuttyRebexConversionOptions k_options = c_data as PuttyRebexConversionOptions;
                if (k_options == null)
                {
                    return k_result;
                }

                Daldevel.RemoteDesktopManager.BatchActionPuttyRebexConnectionType m_type = k_options.ConnectionType;
				// The conversion reads Terminal before it is replaced with a fresh
				// TerminalConnection, so these two lines must stay in this order.
				c_connection.Putty = ConnectionHelpers.ConvertTerminalToPutty(c_connection.Terminal);
				c_connection.Terminal = new TerminalConnection();
				c_connection.ConnectionType = ConnectionType.Putty;
				// The chosen mode becomes a SubMode number: Rebex_SSH is 0, Putty_SSH_Default 1,
				// Putty_SSH1 2 and Putty_SSH2 3. Any other value keeps the existing SubMode.
				switch (m_type)
				{
					case BatchActionPuttyRebexConnectionType.Putty_SSH1 : c_connection.SubMode = 2;break;
					case BatchActionPuttyRebexConnectionType.Putty_SSH2 : c_connection.SubMode = 3;break;
					case BatchActionPuttyRebexConnectionType.Putty_SSH_Default : c_connection.SubMode = 1;break;
					case BatchActionPuttyRebexConnectionType.Rebex_SSH : c_connection.SubMode = 0;break;
				}

                ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, c_connection, ConnectionDataSourceDestination.Default, true);

                k_result.Status = BatchActionResultStatus.Success;
            }
            finally
            {
                ConnectionHelper.CurrentDataSource.CloseBatch();
            }

            // This is reached only after a successful save, because the early return exits before
            // it.
            AppServices.Dialogs.Flush(false);

            return k_result;
        }

        public override BatchActionArgs CreateContext(Connection[] c_connectionsInitiallySelected)
        {
            PuttyRebexPromptResult m_dialog = AppServices.Dialogs.PromptPuttyRebexConversion();

            // Returning null here leads Perform to treat each connection as canceled.
            if (m_dialog.Canceled)
            {
                return null;
            }

            PuttyRebexConversionOptions k_result = new PuttyRebexConversionOptions();
            k_result.ConnectionType = m_dialog.TargetType;

            return k_result;
        }
    }
}
