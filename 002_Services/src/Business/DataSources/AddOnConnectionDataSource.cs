/*
 * Exposes a session data source supplied by an add-on as a DataSource2, so the rest of the program
 * can use it like any other import source. The add-on is looked up in DataSourceRegistry by
 * AddOnID on first use. On first need it creates an ISessionDataSource from this source's ID and
 * the Properties string. Connections cross the add-on boundary as serialized strings: they are
 * deserialized on read and serialized on save. Setting Properties drops the cached session source,
 * so the next access builds a fresh one from the new string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class AddOnConnectionDataSource : DataSource2
    {
        /// <summary>
        /// Cached result of the registry lookup, filled by the AddOn getter.
        /// </summary>
        private ISessionDataSourceAddOn addOn;
        private string properties;
        /// <summary>
        /// Cached add-on data source; the Properties setter resets it to null.
        /// </summary>
        private ISessionDataSource sessionDataSource;

        public AddOnConnectionDataSource()
        {
            // IsAddOn is XmlIgnore, so this constructor is what sets it, including on instances
            // built by XML deserialization.
            this.IsAddOn = true;
        }

        /// <summary>
        /// Key for the registry lookup, also reported as SubTypeValue.
        /// </summary>
        public Guid AddOnID { get; set; }

        public override DataSourceCategory DataSourceCategory
        {
            get { return DataSourceCategory.Session; }
        }

        public override DataSourceCategoryDetail DataSourceCategoryDetail
        {
            get { return DataSourceCategoryDetail.Session; }
        }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.AddOn; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.Import; }
        }

        public override ImageResource ImageLarge
        {
            get
            {
                // When no registered add-on matches AddOnID, the generic database image is shown
                // instead.
                if (this.AddOn == null)
                    return ImageLoader.LoadImage(ImageKeys.GenericDatabaseLarge);

                return this.AddOn.LargeImage;
            }
        }

        public override ImageResource ImageSmall
        {
            get
            {
                if (this.AddOn == null)
                    return ImageLoader.LoadImage(ImageKeys.GenericDatabaseSmall);

                return this.AddOn.SmallImage;
            }
        }

        [XmlIgnore]
        public bool IsAddOn { get; set; }

        public override bool IsReadOnly
        {
            get
            {
                // Read-only state comes from the add-on's data source; without one the getter
                // reports false whatever was assigned.
                if (this.DataSource == null)
                    return false;

                return this.DataSource.IsReadOnly;
            }
            set
            {
                base.IsReadOnly = value;
            }
        }

        public override bool IsUpgradeRequired
        {
            get { return false; }
        }

        public string Properties
        {
            get
            {
                return this.properties;
            }
            set
            {
                // Clearing the cache makes the next DataSource access call CreateDataSource again
                // with the new properties string.
                this.sessionDataSource = null;
                this.properties = value;
            }
        }

        public override string SubTypeValue
        {
            // Guid.ToString() gives the hyphenated 32-digit form.
            get { return this.AddOnID.ToString(); }
        }

        public override string TypeName
        {
            get
            {
                if (this.AddOn == null)
                    return RemoteDesktopManager.Localization.ConnectionDialog.Strings.UnknownAddOn;

                return this.AddOn.Name;
            }
        }

        /// <summary>
        /// Add-on sources carry no schema version, so the getter returns 0 and assignments are
        /// dropped.
        /// </summary>
        [XmlIgnore]
        public override int DatabaseVersion
        {
            get
            {
                return 0;
            }
            set
            {
                // not needed
            }
        }

        #region Sub struct
        /// <summary>
        /// A null lookup result is not cached, so every access repeats FindAddOn until the add-on
        /// is found.
        /// </summary>
        private ISessionDataSourceAddOn AddOn
        {
            get
            {
                if (this.addOn == null)
                    this.addOn = DataSourceRegistry.FindAddOn(this.AddOnID);

                return this.addOn;
            }
        }

        /// <summary>
        /// Returns null when the add-on is missing; otherwise the source is created once and reused
        /// until Properties changes.
        /// </summary>
        private ISessionDataSource DataSource
        {
            get
            {
                if (this.AddOn == null)
                    return null;

                if (this.sessionDataSource == null)
                    this.sessionDataSource = this.AddOn.CreateDataSource(this.ID, this.properties);

                return this.sessionDataSource;
            }
        }
        #endregion

        /// <summary>
        /// Add-on fields are copied only when the destination is also an AddOnConnectionDataSource;
        /// the Properties assignment also clears the destination's cached source.
        /// </summary>
        public override void CopyTo(DataSource2 destination)
        {
            base.CopyTo(destination);

            AddOnConnectionDataSource addOnDataSource = destination as AddOnConnectionDataSource;
            if (addOnDataSource == null)
                return;

            addOnDataSource.Properties = this.Properties;
            addOnDataSource.AddOnID = this.AddOnID;
        }

        /// <summary>
        /// Only the connection's ID is passed to the add-on, which decides the result.
        /// </summary>
        public override bool DeleteConnection(Connection connection)
        {
            if (this.DataSource == null || connection == null)
                return false;

            return this.DataSource.DeleteConnection(connection.ID);
        }

        /// <summary>
        /// An unusable source gives an empty array rather than null, so callers can always
        /// enumerate the result.
        /// </summary>
        public override Connection[] GetConnections()
        {
            if (this.DataSource == null)
                return new Connection[0];

            string[] serializedConnections = this.DataSource.GetConnections();

            List<Connection> connections = new List<Connection>();
            foreach (string serializedConnection in serializedConnections)
            {
                // Strings that do not deserialize to a Connection are skipped, so three strings
                // with one bad entry give two connections.
                Connection connection = Serializer.Deserialize(serializedConnection, typeof(Connection), false, null) as Connection;
                if (connection != null)
                    connections.Add(connection);
            }

            return connections.ToArray();
        }

        /// <summary>
        /// Returns null, not false, when there is nothing to save to, keeping that case distinct
        /// from the add-on's own answer.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            if (connection == null || this.DataSource == null)
                return null;

            string serializedConnection = Serializer.SerializeObject(connection);

            return this.DataSource.SaveConnection(connection.ID, serializedConnection);
        }
    }
}
