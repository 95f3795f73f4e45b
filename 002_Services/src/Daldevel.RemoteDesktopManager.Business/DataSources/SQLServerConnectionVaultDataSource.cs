/*
 * Reports itself as always supported and enabled, and exposes its parent as a SQL Server
 * connection data source.
 */
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace App.Connections
{
    public class SqlServerDataSource : AttachmentRepository
    {
        public SqlServerDataSource()
        {
        }

        #region DataSource Override

        public override bool IsSupported
        {
            get { return true; }
        }

        public override bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Null when Parent is another type, since the as cast yields null rather than throwing.
        /// </summary>
        protected SQLServerConnectionDataSource ParentDataSource
        {
            get { return Parent as SQLServerConnectionDataSource; }
        }

        #endregion DataSource Override
    }
}
