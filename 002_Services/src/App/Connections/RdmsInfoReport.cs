/*
 * Builds the information report for an RDMS connection data source. It sets the usage flag to
 * false and overrides AppendInfo. The report covers name, description, identifiers, service type,
 * server and database versions, login type and offline mode. Version and login rows depend on the
 * login info the data source holds, so they can be missing from the report.
 */
using System;
using System.Globalization;
using System.Text;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Properties;

namespace App.Connections
{
    public class RdmsInfoReport : CommandBuilder
    {
        #region Properties

        /// <summary>
        /// Overridden to a constant false for this report type.
        /// </summary>
        protected override bool IsUsageVisible
        {
            get { return false; }
        }

        #endregion

        #region Const
        protected override void AppendInfo(StringBuilder builder, OfflineMode offlineMode, string noConnectionMessage, string openDataSourceSettingsMessage, string onlineHelpMessage)
        {
            RDMSConnectionDataSource dataSource = Parent as RDMSConnectionDataSource;
            if (dataSource == null)
            {
                return;
            }

            // The RDMS client returns the same RDMODataSourceInfo type used by the RDMO report.
            RDMODataSourceInfo info = dataSource.Client.GetDataSourceInfo();

            ReportWriter.AppendHeader(builder, Labels.mnuMyDataSourceInfo, StringTable.ReadString(555106));
            ReportWriter.AppendDateTimeInfo(builder, null, Resources.LastUpdate, Resources.Now, null);
            ReportWriter.AppendRow(builder, Labels.lblName, info.Name, null, null, null);
            ReportWriter.AppendRow(builder, Labels.lblDescription, info.Description, null, null, null);
            // Both identifiers are upper-cased with the invariant culture, so they display the
            // same under every user culture.
            ReportWriter.AppendRow(builder, Labels.lblDataSourceID, dataSource.ID.ToString().ToUpperInvariant(), null, null, null);
            ReportWriter.AppendRow(builder, Labels.lblDatabaseID, dataSource.DBID.ToUpperInvariant(), null, null, null);
            ReportWriter.AppendRow(builder, Labels.lblServiceType, dataSource.ServiceType.ToString(), null, null, null);

            // Version rows appear only when LoginInfo is set. The database version is formatted
            // with the invariant culture and prefixed with "v", for example "v12".
            if (dataSource.LoginInfo != null)
            {
                ReportWriter.AppendRow(builder, Labels.lblServer, dataSource.LoginInfo.ServerVersion, null, null, null);
                ReportWriter.AppendRow(builder, Labels.lblDatabase, "v" + dataSource.LoginInfo.DatabaseVersion.ToString(CultureInfo.InvariantCulture), null, null, null);
            }

            // Both checks are needed because UserInfo is read through LoginInfo.
            if (dataSource.LoginInfo != null && dataSource.LoginInfo.UserInfo != null)
            {
                ReportWriter.AppendRow(builder, Labels.lblLoginType, dataSource.LoginInfo.UserInfo.UserType.ToString(), null, null, null);
            }

            ReportWriter.AppendRow(builder, Labels.lblOfflineMode, EnumFormatter.ToLocalizedString(offlineMode), DateTimeHumanizer.FormatFileSize(OfflineManager.GetOfflineFileSize(Parent)), noConnectionMessage, openDataSourceSettingsMessage);

            ReportWriter.AppendFooter(builder);
        }
        #endregion
    }
}
