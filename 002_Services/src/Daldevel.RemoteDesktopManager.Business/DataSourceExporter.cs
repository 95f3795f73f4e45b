/*
 * Holds a list of data sources and exposes it to XmlSerializer as an array of their concrete
 * types, so the whole list can be written out and read back as XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using App.Connections;
using Daldevel.RemoteDesktopManager.Business.DataSources;


namespace Daldevel.RemoteDesktopManager.Business
{
    [Serializable]
    public class DataSourceExporter
    {
            /// <summary>
            /// Readonly, so the DataSources setter empties and refills this same instance rather
            /// than replacing it.
            /// </summary>
            private readonly ItemList<DataSource2> dataSourceList = new ItemList<DataSource2>();

            public DataSourceExporter()
            {

            }

            /// <summary>
            /// DataSources Collection
            /// </summary>
            [XmlIgnore]
            public ItemList<DataSource2> DataSourceList
            {
                get { return dataSourceList; }
            }

            /// <summary>
            /// Only this array is serialized; each XmlArrayItem names a derived data source type
            /// the serializer may write or read, using its own element name. The getter returns a
            /// fresh copy, so edits to the array do not reach the list, and the setter clears the
            /// list and refills it in array order.
            /// </summary>
            [XmlArrayItem(typeof(XmlConnectionDataSource))]
            [XmlArrayItem(typeof(RDMOConnectionDataSource))]
            [XmlArrayItem(typeof(SQLiteConnectionDataSource))]
            [XmlArrayItem(typeof(MySQLConnectionDataSource))]
            [XmlArrayItem(typeof(SQLServerConnectionDataSource))]
            [XmlArrayItem(typeof(RDMSConnectionDataSource))]
            [XmlArrayItem(typeof(DropBoxConnectionDataSource))]
            [XmlArrayItem(typeof(DaldevelOnlineDriveConnectionDataSource))]
            [XmlArrayItem(typeof(AddOnConnectionDataSource))]
            [XmlArrayItem(typeof(S3ConnectionDataSource))]
            [XmlArrayItem(typeof(FtpConnectionDataSource))]
            public DataSource2[] DataSources
            {
                get
                {
                    List<DataSource2> temp = new List<DataSource2>(DataSourceList);
                    return temp.ToArray();
                }
                set
                {
                    // Replace the Datasource list
                    DataSourceList.Clear();
                    foreach (DataSource2 v in value)
                    {
                        DataSourceList.Add(v);
                    }
                }
            }

    }
}
