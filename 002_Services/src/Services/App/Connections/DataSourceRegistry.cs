/*
 * Keeps a process-wide catalogue of connection data source instances and session data source
 * add-ons. The static constructor fills the catalogue with a fixed set of built-in sources on
 * first use. RegisterAddOn later stores an add-on and appends a matching add-on data source
 * carrying its ID. Lookups scan the lists in order and return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using RemoteDesktopManager.AddOn;

namespace App.Connections
{
    internal static class DataSourceRegistry
    {
        private static readonly List<ISessionDataSourceAddOn> addOns;
        private static readonly List<DataSource2> dataSources;
        static DataSourceRegistry()
        {
            addOns = new List<ISessionDataSourceAddOn>();
            dataSources = new List<DataSource2>();
            dataSources.Clear();
            AddDataSource(new SQLServerConnectionDataSource());
            AddDataSource(new SQLiteConnectionDataSource());
            AddDataSource(new XmlConnectionDataSource());
            AddDataSource(new S3ConnectionDataSource());
            AddDataSource(new RDMOConnectionDataSource());
            AddDataSource(new RDMSConnectionDataSource());
            AddDataSource(new AddOnConnectionDataSource());
            AddDataSource(new DropBoxConnectionDataSource());
            AddDataSource(new FtpConnectionDataSource());
            AddDataSource(new SFTPConnectionDataSource());
            AddDataSource(new MySQLConnectionDataSource());
            AddDataSource(new MariaDBConnectionDataSource());
            AddDataSource(new DaldevelOnlineDriveConnectionDataSource());
        }

        /// <summary>
        /// Builds a new array on each read, so callers can't change the registry through it, and it
        /// holds only entries added before the call.
        /// </summary>
        public static DataSource2[] DataSources
        {
            get
            {
                return dataSources.ToArray();
            }
        }

        public static ISessionDataSourceAddOn FindAddOn(Guid addOnId)
        {
            foreach (ISessionDataSourceAddOn addOn in addOns)
            {
                if (addOn.AddOnID == addOnId)
                {
                    return addOn;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the simple type name without namespace and returns the first match; every
        /// add-on entry is an AddOnConnectionDataSource, so that name gives one type however many
        /// add-ons are registered.
        /// </summary>
        public static Type FindDataSourceType(string typeName)
        {
            foreach (DataSource2 dataSource in DataSources)
            {
                Type type = dataSource.GetType();
                if (type.Name == typeName)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// An add-on with an empty ID is skipped without error; a repeated ID is stored again, and
        /// FindAddOn then returns the first one registered.
        /// </summary>
        public static void RegisterAddOn(ISessionDataSourceAddOn addOn, bool isAddOn)
        {
            if (addOn == null || addOn.AddOnID == Guid.Empty)
            {
                return;
            }
            addOns.Add(addOn);
            AddDataSource(new AddOnConnectionDataSource
            {
                AddOnID = addOn.AddOnID,
                IsAddOn = isAddOn
            });
        }

        public static void AddDataSource(DataSource2 dataSource)
        {
            dataSources.Add(dataSource);
        }
    }
}
