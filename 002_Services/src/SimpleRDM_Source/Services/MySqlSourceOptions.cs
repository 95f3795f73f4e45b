/*
 * Supplies the database and host used by a command builder when its parent is a MySQL connection
 * data source, and falls back to the base values for any other parent. The schema and host
 * captions come from the label resources.
 */
namespace App.Connections
{
    using Daldevel.RemoteDesktopManager;

    public class MySqlSourceOptions : CommandBuilder
    {
        public MySqlSourceOptions()
        {
        }
        protected override string DatabaseName
        {
            get
            {
                // The type test guards the cast below, so a null parent or a parent of another
                // type takes the base value.
                if (!(base.Parent is Daldevel.RemoteDesktopManager.Business.DataSources.MySQLConnectionDataSource))
                {
                    return base.DatabaseName;
                }
                return ((Daldevel.RemoteDesktopManager.Business.DataSources.MySQLConnectionDataSource)base.Parent).Database;
            }
        }
        protected override string SchemaLabel
        {
            get
            {
                return Labels.lblSchema;
            }
        }
        protected override string HostName
        {
            get
            {
                // Same check as the database property, but reads Host instead.
                if (!(base.Parent is Daldevel.RemoteDesktopManager.Business.DataSources.MySQLConnectionDataSource))
                {
                    return base.HostName;
                }
                return ((Daldevel.RemoteDesktopManager.Business.DataSources.MySQLConnectionDataSource)base.Parent).Host;
            }
        }
        protected override string HostLabel
        {
            get
            {
                return Labels.lblHost;
            }
        }
    }
}
