/*
 * Provides a MariaDB data source that inherits every connection and query behavior from the MySQL
 * source. It overrides only its identity: the type value, the type name and the dashboard, large
 * and small images.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    using App.Connections;
    using System;

    /// <summary>
    /// The named XmlSerializerAssembly lets XmlSerializer load pregenerated serializers instead of
    /// building them at runtime.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlSerializerAssembly("Services.XmlSerializers")]
    public class MariaDBConnectionDataSource : MySQLConnectionDataSource
    {
        public MariaDBConnectionDataSource()
        {
        }

        public override ImageResource DashboardImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DashboardMariaDBLarge); }
        }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.MariaDB; }
        }

        public override ImageResource ImageLarge
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceMariaDBLarge); }
        }

        public override ImageResource ImageSmall
        {
            get { return ImageLoader.LoadImage(ImageKeys.DataSourceMariaDBSmall); }
        }

        /// <summary>
        /// A fixed identifier, the same for every instance.
        /// </summary>
        public override string TypeName { get { return "DS_MariaDB"; } }
    }
}
