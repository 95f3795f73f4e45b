/*
 * Supplies the server and database names for a SQL Server data source's report. It reads them from
 * Parent when Parent is a SQLServerConnectionDataSource and otherwise falls back to the base class
 * values.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace App.Connections
{
    public class SqlServerInfoReport : CommandBuilder
    {
        #region Properties
        protected override string DatabaseName
        {
            get
            {
                // The type test guards the cast below. Any other Parent type keeps whatever the
                // base property returns.
                if (!(Parent is SQLServerConnectionDataSource))
                {
                    return base.DatabaseName;
                }
                else
                {
                    return ((SQLServerConnectionDataSource)Parent).Database;
                }
            }
        }
        protected override string ServerName
        {
            get
            {
                if (!(Parent is SQLServerConnectionDataSource))
                {
                    return base.ServerName;
                }
                else
                {
                    return ((SQLServerConnectionDataSource)Parent).Server;
                }
            }
        }
        #endregion
    }
}
