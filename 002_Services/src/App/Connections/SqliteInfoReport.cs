/*
 * Builds the information report for a SQLite data source. It turns off the password and file size
 * flags and writes a database row plus a requires-password row. The database row shows the file
 * name, a secondary text made of the data source ID label and, when known, the file size, and the
 * full expanded path.
 */
using System;
using System.IO;
using System.Text;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace App.Connections
{
    public class SqliteInfoReport : CommandBuilder
    {

        #region Properties
        protected override bool IsPasswordVisible
        {
            get { return false; }
        }

        protected override bool IsFileSizeVisible
        {
            get { return false; }
        }
        #endregion

        #region Const
        protected override void AppendInfo(StringBuilder builder, OfflineMode offlineMode, string noConnectionMessage, string openDataSourceSettingsMessage, string onlineHelpMessage)
        {
            SQLiteConnectionDataSource dataSource = Parent as SQLiteConnectionDataSource;
            if (dataSource == null)
            {
                return;
            }

            // The secondary text starts with the data source ID label and a line break. The size
            // line is added below only when it could be read.
            String value = Resources.lblDataSourceID + LineBreak;
            String sqlite = dataSource.DatabasePathExpanded;
            long size = FileUtils.GetFileSize(sqlite);

            // A size of -1 from FileUtils.GetFileSize is treated as unknown and omitted.
            if (size != -1)
            {
                value += StringTable.ReadString(7398) + DateTimeHumanizer.FormatFileSize(size);
            }

            ReportWriter.AppendHeader(builder, Labels.mnuMyDataSourceInfo, StringTable.ReadString(555106));
            ReportWriter.AppendDateTimeInfo(builder, null, Resources.LastUpdate, Resources.Now, null);
            // The file name is the main value, the built text is the secondary value, and the
            // expanded path is the third value.
            ReportWriter.AppendRow(builder, Labels.lblDatabase, Path.GetFileName(sqlite), value, sqlite, null);
            ReportWriter.AppendRow(builder, Labels.lblRequiresPassword, dataSource.RequiresPassword, null);

            ReportWriter.AppendFooter(builder);
        }

        #endregion
    }
}
