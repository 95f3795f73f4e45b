/*
 * Builds the information report for an RDMO connection data source by overriding AppendInfo from
 * CommandBuilder. It reads summary info and detail info from the data source's client, then writes
 * the report through ReportWriter in order: a header, identity and offline rows, permission flags,
 * three usage bar graphs, and subscription and license rows, followed by a footer. FormatUsage
 * makes the text shown beside each bar graph from a current value, a maximum and a display unit
 * type. GetProductSubscriptionType turns the subscription product and trial flag into a label.
 */
using System;
using System.Text;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace App.Connections
{
    public class RdmoInfoReport : CommandBuilder
    {
        #region Const
        /// <summary>
        /// The unit type decides which blocks run. For PercentageKiloByte, both the percentage
        /// block and the kilobyte block run and their text is joined. Number and Attachment assign
        /// str outright. Any other unit type returns the empty string. Example: PercentageKiloByte
        /// with value 512 and max 1024 gives the 50 percent text, then KiloOctet, then both sizes
        /// in the "0 of 1" text, then the close parenthesis.
        /// </summary>
        protected static string FormatUsage(int value, int maxValue, DataSourceInfoUnitDisplayType unitType)
        {
            string str = string.Empty;

            if (unitType == DataSourceInfoUnitDisplayType.Percentage || unitType == DataSourceInfoUnitDisplayType.PercentageKiloByte)
            {
                // A maximum of zero or less formats 0 here, so the division below never runs with
                // a zero divisor.
                if (maxValue <= 0)
                {
                    str = string.Format(StringTable.ReadString(554996), 0);
                }
                else
                {
                    // Decimal arithmetic keeps the fraction. For example, value 256 and max 1024
                    // give 0.25 * 100 = 25.
                    str = string.Format(StringTable.ReadString(555027), ((decimal)value / (decimal)maxValue) * 100);

                }

                if (unitType == DataSourceInfoUnitDisplayType.PercentageKiloByte)
                {
                    str += Resources.KiloOctet;
                }
            }

            if (unitType == DataSourceInfoUnitDisplayType.KiloByte || unitType == DataSourceInfoUnitDisplayType.PercentageKiloByte)
            {
                // A maximum of zero or less is shown as the unlimited label instead of a size.
                str += string.Format(Resources.DataSources_InfoUnit_0_Of_1, StringUtils.FormatKiloByteToString(value), maxValue <= 0 ? Resources.DataSources_Unlimited : StringUtils.FormatKiloByteToString(maxValue));
                if (unitType == DataSourceInfoUnitDisplayType.PercentageKiloByte)
                {
                    str += Resources.close_parenthese;
                }
            }

            if (unitType == DataSourceInfoUnitDisplayType.Number)
            {
                // This prints the raw counts with no unlimited substitution, so a maximum of 0
                // prints as 0.
                str = string.Format(Resources.DataSources_InfoUnit_0_Of_1, value, maxValue);
            }

            if (unitType == DataSourceInfoUnitDisplayType.Attachment)
            {
                str = string.Format(Resources.DataSources_InfoUnit_0_File, value);
            }

            return str;
        }

        /// <summary>
        /// Nothing is written if Parent is not an RDMOConnectionDataSource. Both client calls are
        /// made before any output, so the header is never written without its rows.
        /// </summary>
        protected override void AppendInfo(StringBuilder builder, OfflineMode offlineMode, string noConnectionMessage, string openDataSourceSettingsMessage, string onlineHelpMessage)
        {
            RDMOConnectionDataSource dataSource = Parent as RDMOConnectionDataSource;
            if (dataSource == null)
            {
                return;
            }

            RDMODataSourceInfo info = dataSource.Client.GetDataSourceInfo();
            RDMODataSourceDetailInfo detailInfo = dataSource.Client.GetDataSourceDetailInfo();

            ReportWriter.AppendHeader(builder, Labels.mnuMyDataSourceInfo, StringTable.ReadString(555106));
            ReportWriter.AppendDateTimeInfo(builder, null, Resources.LastUpdate, Resources.Now, null);
            ReportWriter.AppendRow(builder, Labels.lblName, info.Name, null, null, null);
            ReportWriter.AppendRow(builder, Labels.lblDescription, info.Description, null, null, null);
            // The offline row carries the localized mode, the offline file size for Parent, and
            // the two messages passed in by the caller.
            ReportWriter.AppendRow(builder, Labels.lblOfflineMode, EnumFormatter.ToLocalizedString(offlineMode), DateTimeHumanizer.FormatFileSize(OfflineManager.GetOfflineFileSize(Parent)), noConnectionMessage, openDataSourceSettingsMessage);
            ReportWriter.AppendRow(builder, 3);

            ReportWriter.AppendRow(builder, Labels.lblIsEnabled, info.IsEnabled, null);
            ReportWriter.AppendRow(builder, Labels.lblIsOwner, detailInfo.IsOwner, null);
            ReportWriter.AppendRow(builder, Labels.lblIsAdministrator, detailInfo.IsAdministrator, null);
            ReportWriter.AppendRow(builder, Labels.lblAllowSharing, info.AllowSharing, null);
            ReportWriter.AppendRow(builder, Labels.lblAllowAttachments, info.AllowAttachments, null);
            ReportWriter.AppendRow(builder, Labels.lblAllowConnectionsLogs, info.AllowConnectionLogs, null);

            ReportWriter.AppendRow(builder, 3);

            // The bar value is a percentage as a double. For example, 3 connections out of 10 give
            // 30. The text beside the bar uses the Number format, such as "3 of 10".
            double value = info.ConnectionCount * 100d / info.MaxConnectionCount;
            string valueText = FormatUsage(info.ConnectionCount, info.MaxConnectionCount, DataSourceInfoUnitDisplayType.Number);
            ReportWriter.AppendBarGraph(builder, Labels.lblSessions, value, valueText);

            value = info.UserCount * 100d / info.MaxUserCount;
            valueText = FormatUsage(info.UserCount, info.MaxUserCount, DataSourceInfoUnitDisplayType.Number);
            ReportWriter.AppendBarGraph(builder, Labels.lblUsers, value, valueText);

            // Attachment usage uses PercentageKiloByte, so its text holds both the percentage and
            // the formatted sizes.
            value = info.AttachmentSize * 100d / info.MaxAttachmentSize;
            valueText = FormatUsage(info.AttachmentSize, info.MaxAttachmentSize, DataSourceInfoUnitDisplayType.PercentageKiloByte);
            ReportWriter.AppendBarGraph(builder, Labels.lblAttachmentsSize, value, valueText);

            ReportWriter.AppendRow(builder, 3);

            ReportWriter.AppendRow(builder, Labels.lblSubscription, GetProductSubscriptionType(info.SubscriptionType, info.IsTrial), null, null, null);
            ReportWriter.AppendRow(builder, Labels.lblSerial, info.License, null, null, null);
            // The expiration row is written in both branches, and it is left empty when there is
            // no date, so the row order stays the same.
            if (info.LicenseExpiration != null)
            {
                DateTime date = info.LicenseExpiration.Value;
                // The date is shown in the current culture's short date format.
                ReportWriter.AppendRow(builder, Labels.lblExpiration, date.ToString(AppServices.CurrentCulture.ShortDateFormat(false)), null, null, null);
            }
            else
            {
                ReportWriter.AppendRow(builder, Labels.lblExpiration, string.Empty, null, null, null);
            }

            ReportWriter.AppendRow(builder, Labels.lblDataSourceID, info.ID.ToString(), null, null, null);

            ReportWriter.AppendFooter(builder);
        }

        /// <summary>
        /// The trial suffix is added only for Basic, Professional and Enterprise. Any other product
        /// type returns the free label alone, even when isTrial is true.
        /// </summary>
        private static string GetProductSubscriptionType(SubscriptionProductType subscriptionProductType, bool isTrial)
        {
            string str = String.Empty;
            if (isTrial)
            {
                str = String.Format(" - {0}", Labels.lblTrial);
            }
            switch (subscriptionProductType)
            {
                case SubscriptionProductType.Basic:
                    return Labels.lblBasicSubscription + str;
                case SubscriptionProductType.Professional:
                    return Labels.lblProfessionalSubscription + str;
                case SubscriptionProductType.Enterprise:
                    return Labels.lblEnterpriseSubscription + str;
                default:
                    return Labels.lblFreeSubscription;
            }
        }
        #endregion
    }
}
