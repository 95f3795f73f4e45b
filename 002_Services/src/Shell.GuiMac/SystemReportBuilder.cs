/*
 * Builds one report string for a connection from a SystemInventory snapshot. BuildSystemReport is
 * the entry point: it collects section icons in one buffer and section content in another, then
 * wraps both in an outer buffer with the title, an embedded resource text and fixed template
 * strings read from StringTable by numeric id. Each private Append helper writes one section into
 * the shared body builder. Every helper goes through FormatRow, FormatLabeledRow, FormatDetailsRow
 * or AppendDetail, which HTML-encode inventory values before they go into a template. If a
 * template's placeholders change, the argument arrays built here must change to match.
 */
namespace App.Connections
{
    using System;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Drawing.Imaging;
    using Daldevel.RemoteDesktopManager.Business;

    /// <summary>
    /// Holds no fields, so all of its output comes from the arguments and the builders that are
    /// passed in.
    /// </summary>
    public static class SystemReportBuilder
    {
        /// <summary>
        /// Returns part as a fraction of total, formatted with a StringTable pattern. A zero total
        /// returns a fixed string instead of dividing, because float division by zero would give
        /// NaN or infinity. Example: total 200 and part 50 give a ratio of 0.25, which is then
        /// formatted.
        /// </summary>
        public static string GetPercentage(ulong total, ulong part)
        {
            if (total == 0L)
            {
                return StringTable.ReadString(576899);
            }
            // Casting to float before dividing gives a fractional ratio. Integer division would
            // give 0 whenever part is smaller than total.
            var ratio = ((float) part/total);
            // The pattern comes from StringTable, and float.ToString uses the current culture, so
            // the output depends on both.
            return ratio.ToString(StringTable.ReadString(576916));
        }

        /// <summary>
        /// Shrinks the icon to 24 by 24 and embeds it inline as Base64 PNG data in a StringTable
        /// template, together with the title. When the resize yields null it returns an empty
        /// string, so callers can append the result without checking. The title is inserted as
        /// given, without HTML encoding.
        /// </summary>
        public static string ImageToHtml(ImageResource icon, string title)
        {
            var image = AppServices.ImageEncoder.Resize(icon, 24, 24);
            if (image != null)
            {
                return string.Format(
                    StringTable.ReadString(530820),
                    title,
                    AppServices.ImageEncoder.ConvertToBase64(image, ImageFormat.Png));
            }
            return string.Empty;
        }

        /// <summary>
        /// Produces the complete report. includeSystemInformation alone decides whether the system
        /// information section is written. Every other section is written only when its inventory
        /// collection is non-null, so an empty but non-null collection still gets its headers with
        /// no rows. inventory must not be null; connection is read only when
        /// includeSystemInformation is true.
        /// </summary>
        public static string BuildSystemReport(Connection connection,
                                               SystemInventory inventory, string title,
                                               bool includeSystemInformation)
        {
            // Three buffers are needed because the outer document places the section icons and the
            // body at different positions. The report buffer is filled last, after both parts are
            // complete.
            var report = new StringBuilder();
            var body = new StringBuilder();
            var sections = new StringBuilder();

            // Each icon line holds ImageToHtml output. An image that cannot be resized leaves an
            // empty line, and the other entries keep their order.
            sections.AppendLine(string.Empty);
            sections.AppendLine(
                ImageToHtml(ImageLoader.LoadImage(ImageKeys.SectionHardwareLarge), StringTable.ReadString(576937)));
            sections.AppendLine(
                ImageToHtml(ImageLoader.LoadImage(ImageKeys.SectionDriveLarge), StringTable.ReadString(576954)));
            sections.AppendLine(
                ImageToHtml(ImageLoader.LoadImage(ImageKeys.SectionNetworkLarge), StringTable.ReadString(576965)));
            sections.AppendLine(
                ImageToHtml(ImageLoader.LoadImage(ImageKeys.SectionUserLarge), StringTable.ReadString(576994)));
            sections.AppendLine(
                ImageToHtml(ImageLoader.LoadImage(ImageKeys.SectionSerialLarge), StringTable.ReadString(577019)));
            sections.AppendLine(
                ImageToHtml(ImageLoader.LoadImage(ImageKeys.SectionSerialLarge), StringTable.ReadString(577034)));

            // The body opens with fixed template lines and then the title plus DateTime.Now in a
            // StringTable pattern. The timestamp is the local time of the machine building the
            // report, not of the remote system.
            body.AppendLine(StringTable.ReadString(534064));
            body.AppendLine(StringTable.ReadString(577073));
            body.AppendLine(StringTable.ReadString(533960));
            body.AppendLine(string.Format(StringTable.ReadString(577176), title,
                                          DateTime.Now.ToString(StringTable.ReadString(577438))));
            body.AppendLine(StringTable.ReadString(533782));
            // Sections are written in a fixed order: system information, drives, adapters,
            // accounts, products, hot fixes. Reordering these calls reorders the output.
            if (includeSystemInformation)
            {
                AppendSystemInformation(inventory, body, connection);
            }
            if (inventory.LogicalDrives != null)
            {
                AppendLogicalDrives(inventory, body);
            }
            if (inventory.NetworkAdapters != null)
            {
                AppendNetworkAdapters(inventory, body);
            }
            if (inventory.LocalAccounts != null)
            {
                AppendLocalAccounts(inventory, body);
            }
            if (inventory.Products != null)
            {
                AppendProducts(inventory, body);
            }
            if (inventory.QuickFixEngineerings != null)
            {
                AppendHotFixes(inventory, body);
            }
            body.AppendLine(StringTable.ReadString(533782));
            // The outer document is written as fixed header lines, the title, the embedded
            // resource text, the section icons and then the body. AppendFormat adds no newline, so
            // the AppendLine that follows it ends the title line.
            report.AppendLine(StringTable.ReadString(529510));
            report.AppendLine(StringTable.ReadString(529730));
            report.AppendLine(StringTable.ReadString(577441));
            report.AppendLine(StringTable.ReadString(529817));
            report.AppendFormat(StringTable.ReadString(529830), title);
            report.AppendLine();
            report.AppendLine(StringTable.ReadString(530726));
            // This uses Append rather than AppendLine, so any line break after the resource text
            // must already be part of that text.
            report.Append(EmbeddedResources.ReadResourceText(StringTable.ReadString(577573)));
            report.Append(sections.ToString());
            report.AppendLine(StringTable.ReadString(530773));
            report.AppendLine();
            report.AppendLine(StringTable.ReadString(530790));
            report.Append(body.ToString());
            report.AppendLine(StringTable.ReadString(530805));

            return report.ToString();
        }

        /// <summary>
        /// Adds one label and value entry to an accumulated details string and returns the result.
        /// Callers chain it, feeding each result into the next call. A null or empty value is
        /// skipped, so no empty label appears. Example: starting from "", the label Domain with
        /// value "A&amp;B" fills the template with Domain and "A&amp;amp;B". A following call with
        /// a null value returns that string unchanged. Only the value is encoded; the label is
        /// inserted as is.
        /// </summary>
        private static string AppendDetail(string details, string label, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return details;
            }
            // Turns a null accumulator into an empty string, so the concatenation below always
            // starts from a string.
            if (string.IsNullOrEmpty(details))
            {
                details = string.Empty;
            }
            details += string.Format(StringTable.ReadString(577729), label, WebUtility.HtmlEncode(value));
            return details;
        }

        /// <summary>
        /// Writes the local accounts section. Each account becomes one row keyed by its name.
        /// Description, domain, SID and status are folded into that row's details, and any that are
        /// missing are left out rather than shown empty.
        /// </summary>
        private static void AppendLocalAccounts(SystemInventory inventory, StringBuilder builder)
        {
            // AppendFormat with an empty argument array still parses the template. That string
            // must contain no placeholders, and any literal braces in it must be doubled, or a
            // FormatException is thrown.
            builder.AppendFormat(StringTable.ReadString(577748), new object[0]);
            builder.AppendLine(string.Format(StringTable.ReadString(577952), Labels.chkShowLocalAccounts));
            builder.AppendLine(StringTable.ReadString(533960));
            foreach (SystemInventory.LocalAccount account in inventory.LocalAccounts)
            {
                string details = string.Empty;
                details = AppendDetail(details, Labels.lblDescription, account.Description);
                details = AppendDetail(details, Labels.lblDomain, account.Domain);
                details = AppendDetail(details, Labels.lblSID, account.SID);
                details = AppendDetail(details, Labels.lblAccountStatus, account.AccountStatus);
                builder.AppendLine(StringTable.ReadString(578009));
                builder.Append(FormatRow(StringTable.ReadString(31100), account.Name, details));
                builder.AppendLine(StringTable.ReadString(578018));
            }
            builder.AppendLine(StringTable.ReadString(533765));
            builder.AppendLine(StringTable.ReadString(533782));
            builder.AppendLine(StringTable.ReadString(533782));
        }

        /// <summary>
        /// Writes one block per logical drive: name, size, free space with percentage, drive type
        /// and file system.
        /// </summary>
        private static void AppendLogicalDrives(SystemInventory inventory, StringBuilder builder)
        {
            builder.AppendFormat(StringTable.ReadString(578029), new object[0]);
            builder.AppendLine(string.Format(StringTable.ReadString(577952), Labels.chkShowLogicalDrives));
            // index starts at 1 and is incremented after each test. index % 4 > 1 holds for 2, 3,
            // 6, 7 and so on, so the extra StringTable string goes to the second and third item of
            // every four. Example: five drives get empty, extra, extra, empty, empty.
            int index = 1;
            foreach (SystemInventory.LogicalDisk drive in inventory.LogicalDrives)
            {
                builder.AppendLine(string.Format(StringTable.ReadString(578205),
                                                 (index++%4 > 1) ? StringTable.ReadString(578226) : string.Empty));
                builder.Append(FormatLabeledRow(StringTable.ReadString(31100), Labels.lblDrive, drive.Name));
                // Size and free space are unsigned values and are cast to long before
                // FormatFileSize.
                builder.Append(FormatLabeledRow(StringTable.ReadString(578251), Labels.lblSize,
                                                DateTimeHumanizer.FormatFileSize((long) drive.Size)));
                // The free space text is the formatted size followed directly by GetPercentage's
                // output. A drive with a Size of zero gets GetPercentage's fixed string instead of
                // a ratio.
                string freeSpace = DateTimeHumanizer.FormatFileSize((long) drive.Freespace) +
                                   GetPercentage(drive.Size, drive.Freespace);
                builder.Append(FormatLabeledRow(StringTable.ReadString(578260), Labels.lblFreeSpace, freeSpace));
                // The numeric drive type becomes its enum member name. Enum.GetName returns null
                // for a value with no named member, HtmlEncode passes that null through, and
                // string.Format renders it as empty.
                builder.Append(FormatLabeledRow(StringTable.ReadString(578279), Labels.lblType,
                                                Enum.GetName(SystemInventory.DriveTypes.Unknown.GetType(),
                                                             drive.Drivetype)));
                builder.Append(FormatLabeledRow(StringTable.ReadString(578298), Labels.lblFileSystem,
                                                drive.Filesystem));
                builder.AppendLine(StringTable.ReadString(533765));
            }
            builder.AppendLine(StringTable.ReadString(533782));
            builder.AppendLine(StringTable.ReadString(533782));
        }

        /// <summary>
        /// Writes one block per network adapter, using the same every-four pattern as the drive
        /// section. After the adapter's own fields, it writes an IP address row and a subnet row
        /// for each of its addresses.
        /// </summary>
        private static void AppendNetworkAdapters(SystemInventory inventory, StringBuilder builder)
        {
            builder.AppendFormat(StringTable.ReadString(578319), new object[0]);
            builder.AppendLine(string.Format(StringTable.ReadString(577952), Labels.chkShowNetworkAdapters));
            int index = 1;
            foreach (SystemInventory.NetworkAdapter adapter in inventory.NetworkAdapters)
            {
                builder.AppendLine(string.Format(StringTable.ReadString(578205),
                                                 (index++%4 > 1) ? StringTable.ReadString(578226) : string.Empty));
                builder.Append(FormatLabeledRow(StringTable.ReadString(31100), Labels.lblName, adapter.Name));
                builder.Append(FormatLabeledRow(StringTable.ReadString(578531), Labels.lblDHCPEnabled,
                                                adapter.DHCPEnabled.ToString()));
                builder.Append(FormatLabeledRow(StringTable.ReadString(578554), Labels.lblMACAddress,
                                                adapter.MACAddress));
                // Networkaddress is enumerated directly, so every adapter needs a non-null
                // collection; an empty one simply writes no address rows. Address and Subnet are
                // converted with ToString, so they must be non-null.
                foreach (SystemInventory.NetworkAddress address in adapter.Networkaddress)
                {
                    builder.Append(FormatLabeledRow(StringTable.ReadString(578575), Labels.lblIPAddress,
                                                    address.Address.ToString()));
                    builder.Append(FormatLabeledRow(StringTable.ReadString(578594), Labels.lblSubnet,
                                                    address.Subnet.ToString()));
                }
                builder.AppendLine(StringTable.ReadString(533765));
            }
            builder.AppendLine(StringTable.ReadString(533782));
            builder.AppendLine(StringTable.ReadString(533782));
        }

        /// <summary>
        /// Writes the installed products section: a header row of four column labels, then per
        /// product a vendor row, a name row with the collected details, a version row and, when
        /// known, an install date row.
        /// </summary>
        private static void AppendProducts(SystemInventory inventory, StringBuilder builder)
        {
            builder.AppendFormat(StringTable.ReadString(578607), new object[0]);
            builder.AppendLine(StringTable.ReadString(533960));
            // The section title is the checkbox label with one StringTable substring replaced by
            // another before it is formatted.
            builder.AppendLine(string.Format(StringTable.ReadString(577952),
                                             Labels.chkShowProducts.Replace(StringTable.ReadString(578791),
                                                                            StringTable.ReadString(26052))));
            builder.AppendLine(StringTable.ReadString(578009));
            builder.AppendLine(string.Format(StringTable.ReadString(578796),
                                             Labels.lblVendor, Labels.lblName,
                                             Labels.lblVersion, Labels.lblInstallDate));
            builder.AppendLine(StringTable.ReadString(578009));
            foreach (SystemInventory.InstalledProgram product in inventory.Products)
            {
                string details = string.Empty;
                details = AppendDetail(details, Labels.lblHelpLink, product.HelpLink);
                details = AppendDetail(details, Labels.lblHelpTelephone, product.HelpTelephone);
                details = AppendDetail(details, Labels.lblInstallLocation, product.InstallLocation);
                details = AppendDetail(details, Labels.lblLocalPackage, product.LocalPackage);
                details = AppendDetail(details, Labels.lblRegistrationCompany, product.RegCompany);
                details = AppendDetail(details, Labels.lblRegistrationOwner, product.RegOwner);
                details = AppendDetail(details, Labels.lblSKUNumber, product.SKUNumber);
                details = AppendDetail(details, Labels.lblInformationAbout, product.URLInfoAbout);
                details = AppendDetail(details, Labels.lblUpdateInformation, product.URLUpdateInfo);
                builder.Append(FormatRow(StringTable.ReadString(579086), product.Vendor));
                builder.Append(FormatRow(StringTable.ReadString(31100), product.Name, details));
                builder.Append(FormatRow(StringTable.ReadString(579099), product.Version));
                // DateTime.MinValue marks an unknown install date. For those products the date row
                // is not written at all.
                if (product.InstallDate != DateTime.MinValue)
                {
                    builder.Append(FormatRow(StringTable.ReadString(579114),
                                             DateTimeHumanizer.FormatDate(product.InstallDate, false)));
                }
                builder.AppendLine(StringTable.ReadString(578018));
            }
            builder.AppendLine(StringTable.ReadString(533765));
            builder.AppendLine(StringTable.ReadString(533782));
            builder.AppendLine(StringTable.ReadString(533782));
        }

        /// <summary>
        /// Writes the hot fix section: a four-column header, then for each fix a row keyed by its
        /// ID carrying comments, status, name and service pack as details. After that come the
        /// description row, the install date row when known, and a details row built from the
        /// caption.
        /// </summary>
        private static void AppendHotFixes(SystemInventory inventory, StringBuilder builder)
        {
            builder.AppendFormat(StringTable.ReadString(579137), new object[0]);
            builder.AppendLine(string.Format(StringTable.ReadString(577952),
                                             Labels.chkShowWindowsHotFixes.Replace(StringTable.ReadString(578791),
                                                                                   StringTable.ReadString(26052))));
            builder.AppendLine(StringTable.ReadString(533960));
            builder.AppendLine(StringTable.ReadString(578009));
            builder.AppendLine(string.Format(StringTable.ReadString(579369),
                                             Labels.lblWindowsHotfixs, Labels.lblDescription,
                                             Labels.lblInstallDate, Labels.lblDetails));
            builder.AppendLine(StringTable.ReadString(578009));
            foreach (SystemInventory.QuickFixEngineering hotFix in inventory.QuickFixEngineerings)
            {
                // The date is worked out first so that AppendRowIfNotEmpty can skip the row. It
                // stays empty when InstallDate is DateTime.MinValue.
                string installDate = string.Empty;
                if (hotFix.InstallDate != DateTime.MinValue)
                {
                    installDate = DateTimeHumanizer.FormatDate(hotFix.InstallDate, false);
                }
                string details = string.Empty;
                details = AppendDetail(details, Labels.lblFixComments, hotFix.FixComments);
                details = AppendDetail(details, Labels.lblFixStatus, hotFix.FixStatus);
                details = AppendDetail(details, Labels.lblName, hotFix.Name);
                details = AppendDetail(details, Labels.lblServicePackInEffect, hotFix.ServicePackInEffect);
                builder.AppendLine(StringTable.ReadString(578009));
                // The ID row carries the details from the four AppendDetail calls above; the
                // description row that follows has no details.
                builder.Append(FormatRow(StringTable.ReadString(579677), hotFix.HotFixID, details));
                builder.Append(FormatRow(StringTable.ReadString(31109), hotFix.Description));
                AppendRowIfNotEmpty(builder, StringTable.ReadString(579114), installDate);
                builder.Append(FormatDetailsRow(StringTable.ReadString(579694),
                                                Labels.lblWMIHelperGetRemoteSystemInformationHtmlDetails,
                                                hotFix.Caption));
                builder.AppendLine(StringTable.ReadString(578018));
            }
            builder.AppendLine(StringTable.ReadString(533765));
            builder.AppendLine(StringTable.ReadString(533782));
            builder.AppendLine(StringTable.ReadString(533782));
        }

        /// <summary>
        /// Writes the system information section as labeled rows. Osversion, Timezone,
        /// connection.MetaInformation and Processors are dereferenced without checks, so they must
        /// be non-null. Processors must also hold at least NumberOfProcessors entries.
        /// </summary>
        private static void AppendSystemInformation(SystemInventory inventory, StringBuilder builder, Connection connection)
        {
            builder.AppendFormat(StringTable.ReadString(579709), new object[0]);
            builder.AppendLine(string.Format(StringTable.ReadString(577952), Labels.chkShowSystemInformation));
            builder.AppendLine(StringTable.ReadString(533960));
            builder.Append(FormatLabeledRow(StringTable.ReadString(579897), Labels.lblBIOSVersion, inventory.Bios));
            builder.Append(FormatLabeledRow(StringTable.ReadString(579906), Labels.lblOSName, inventory.Osname));
            // The connection's stored IP takes priority. The inventory's IP is used only when the
            // connection has none, and when both are missing no IP row is written.
            if (!string.IsNullOrEmpty(connection.MetaInformation.IP))
            {
                builder.Append(FormatLabeledRow(StringTable.ReadString(578575), Labels.lblIPAddress,
                                                connection.MetaInformation.IP));
            }
            else if (inventory.IPAddress != null)
            {
                builder.Append(FormatLabeledRow(StringTable.ReadString(578575), Labels.lblIPAddress,
                                                inventory.IPAddress));
            }
            builder.Append(FormatLabeledRow(StringTable.ReadString(579919), Labels.lblVersion,
                                            inventory.Osversion.Description));
            // Dates equal to DateTime.MinValue are treated as unknown, and their rows are skipped.
            if (inventory.InstallDate != DateTime.MinValue)
            {
                builder.Append(FormatLabeledRow(StringTable.ReadString(579114), Labels.lblInstallDate,
                                                DateTimeHumanizer.FormatDateTime(inventory.InstallDate)));
            }
            if (inventory.LastBootUpTime != DateTime.MinValue)
            {
                builder.Append(FormatLabeledRow(StringTable.ReadString(579946), StringTable.ReadString(579975),
                                                DateTimeHumanizer.FormatDateTime(inventory.LastBootUpTime)));
            }
            builder.Append(FormatLabeledRow(StringTable.ReadString(580010), Labels.lblOSManufacturer,
                                            inventory.Osmanufacturer));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580039), Labels.lblSystemName,
                                            inventory.ComputerName));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580064), Labels.lblTimeZone,
                                            inventory.Timezone.Description));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580103), Labels.lblWindowsDirectory,
                                            inventory.WindowsDirectory));
            // The cast binds to the field before the multiplication, so each memory figure is
            // multiplied by 1024 as a long before FormatFileSize. Example: 8388608 becomes
            // 8589934592.
            builder.Append(FormatLabeledRow(StringTable.ReadString(580136), Labels.lblTotalPhysicalMemory,
                                            DateTimeHumanizer.FormatFileSize((long) inventory.TotalPhysicalMemory*1024L)));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580175), Labels.lblAvailablePhysicalMemory,
                                            DateTimeHumanizer.FormatFileSize((long) inventory.FreePhysicalMemory*1024L)));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580212), Labels.lblTotalVirtualMemory,
                                            DateTimeHumanizer.FormatFileSize((long) inventory.TotalVirtualMemory*1024L)));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580249), Labels.lblAvailableVirtualMemory,
                                            DateTimeHumanizer.FormatFileSize((long) inventory.FreeVirtualMemory*1024L)));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580284), Labels.lblPageFileSpace,
                                            DateTimeHumanizer.FormatFileSize((long) inventory.PageFileSize*1024L)));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580309), Labels.lblSystemManufacturer,
                                            inventory.SystemManufacturer));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580346), Labels.lblSystemModel,
                                            inventory.SystemModel));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580369), Labels.lblSystemType,
                                            inventory.SystemType));
            builder.Append(FormatLabeledRow(StringTable.ReadString(580390), Labels.lblDomain, inventory.Domain));
            // Writes one processor row per index from 0 to NumberOfProcessors minus 1. A count of
            // zero writes no processor rows.
            for (int index = 0; index < inventory.NumberOfProcessors; index++)
            {
                builder.Append(FormatLabeledRow(StringTable.ReadString(580403), Labels.lblProcessor,
                                                inventory.Processors[index].Name));
            }
            builder.AppendLine(StringTable.ReadString(533765));
            builder.AppendLine(StringTable.ReadString(533782));
            builder.AppendLine(StringTable.ReadString(533782));
        }

        /// <summary>
        /// Appends a FormatRow row only when value is non-empty, so a missing value leaves no row
        /// behind.
        /// </summary>
        private static void AppendRowIfNotEmpty(StringBuilder builder, string key, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            builder.Append(FormatRow(key, value));
        }

        /// <summary>
        /// Fills a seven-slot template: the key, the HTML-encoded value, two link strings when
        /// asLink is set, two highlight strings when highlight is set, and the details wrapped in
        /// their own template when non-empty. details is not encoded again here, because
        /// AppendDetail has already encoded its values.
        /// </summary>
        private static string FormatRow(string key, string value, string details = null,
                                        bool asLink = false, bool highlight = false)
        {
            // The value is encoded once, and the same encoded text fills both the value slot and
            // the link template.
            var text = WebUtility.HtmlEncode(value);
            var values = new object[7];
            values[0] = key;
            values[1] = text;
            values[2] = asLink ? string.Format(StringTable.ReadString(580513), text) : string.Empty;
            values[3] = asLink ? StringTable.ReadString(533067) : string.Empty;
            values[4] = highlight ? StringTable.ReadString(533076) : string.Empty;
            values[5] = highlight ? StringTable.ReadString(533087) : string.Empty;
            values[6] = !string.IsNullOrEmpty(details)
                            ? string.Format(StringTable.ReadString(580578), details)
                            : string.Empty;
            return string.Format(StringTable.ReadString(580430), values);
        }

        /// <summary>
        /// Uses the same options as FormatRow, but slot 1 holds a label, unencoded, and the encoded
        /// value moves to slot 2. It has no details slot. Its template is a different StringTable
        /// entry, and the slot order must match that template's placeholders.
        /// </summary>
        private static string FormatLabeledRow(string key, string label, string value,
                                               bool asLink = false, bool highlight = false)
        {
            var text = WebUtility.HtmlEncode(value);
            var values = new object[7];
            values[0] = key;
            values[1] = label;
            values[2] = text;
            values[3] = asLink ? string.Format(StringTable.ReadString(580513), text) : string.Empty;
            values[4] = asLink ? StringTable.ReadString(533067) : string.Empty;
            values[5] = highlight ? StringTable.ReadString(533076) : string.Empty;
            values[6] = highlight ? StringTable.ReadString(533087) : string.Empty;
            return string.Format(StringTable.ReadString(532870), values);
        }

        /// <summary>
        /// Builds a three-value row: key and label as given, value HTML-encoded, with no link or
        /// highlight options.
        /// </summary>
        private static string FormatDetailsRow(string key, string label, string value)
        {
            return string.Format(StringTable.ReadString(580601), key, label, WebUtility.HtmlEncode(value));
        }
    }
}
