/*
 * Applies a fixed set of one-off data corrections to a single connection: tidying its group,
 * template flag and description fields, converting obsolete connection types and settings to their
 * current equivalents, and rewriting data-entry entries. Each check is independent and changes the
 * connection only when it finds the old form. Upgrade returns true if any check changed something,
 * so callers know the connection needs saving.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;

namespace App.Connections
{
	public class LegacyConnectionUpgrade : UpgradeRule
    {
        public LegacyConnectionUpgrade()
        {

        }

        public override bool Upgrade(Connection c)
        {
            bool updated = false;

            // Clean group = "\"
            if (c.Group != null)
            {
                if (c.Group.EndsWith(Separator.BACK_SLASH.ToString()))
                {
                    c.Group = StringUtils.RemoveTraillingSlash(c.Group);
                    updated = true;
                }
            }

            // A template with no parent keeps its flag; only a template under a non-template
            // parent loses it.
            if (c.SharedTemplate)
            {
                if (c.Parent != null)
                {
                    if (!c.Parent.SharedTemplate)
                    {
                        c.SharedTemplate = false;
                        updated = true;
                    }
                }
            }

            if (string.IsNullOrEmpty(c.Description))
            {
                if (c.DescriptionMode == DescriptionMode.NONE)
                {
                    // RTF is preferred: when both RTF and URL content are present, the mode
                    // becomes RTF.
                    if (!string.IsNullOrEmpty(c.DescriptionRtf))
                    {
                        c.DescriptionMode = DescriptionMode.RTF;
                        updated = true;
                    }
                    else if (!string.IsNullOrEmpty(c.DescriptionUrl))
                    {
                        c.DescriptionMode = DescriptionMode.URL;
                        updated = true;
                    }
                }
            }

            if (!string.IsNullOrEmpty(c.DescriptionRtf))
            {
                // Only an exact match with this fixed RTF text is cleared; any other content is
                // kept.
                if (c.DescriptionRtf == "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1036{\\fonttbl{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}{\\*\\generator Msftedit 5.41.21.2510;}\\viewkind4\\uc1\\pard\\f0\\fs18\\par}")
                {
                    c.DescriptionRtf = string.Empty;
                    updated = true;
                }
            }

            // This runs before the HyperV check below, so a connection converted here is also
            // checked for a HyperV instance in the same pass.
            if (c.ConnectionType == ConnectionType.MicrosoftRemoteDesktopConnectionManager)
            {
                c.ConnectionType = ConnectionType.RDPConfigured;
                c.SubMode = 1;
                updated = true;
            }

            if (c.ConnectionType == ConnectionType.RDPConfigured)
            {
                if (!string.IsNullOrEmpty(c.RDP.HyperVInstanceID))
                {
                    c.RDP.RDPType = RDPType.HYPER_V;
                    updated = true;
                }
            }

            if (c.ConnectionType == ConnectionType.DataEntry)
            {
                foreach (DataEntryConnectionTypeInfo info in c.DataEntry.ConnectionTypeInfos)
                {
                    // This is a case-insensitive substring test, and the whole value is replaced,
                    // not just the part that matched.
                    if (info.SubConnectionType.ToLower().Contains("fastfile.exe"))
                    {
                        info.SubConnectionType = "fastfile.dll";
                        updated = true;
                    }

                    if (info.DataEntryConnectionType == DataEntryConnectionType.MicrosoftDotNetFrameworkAssemblyExe)
                    {
                        // Both sides are upper-cased, so the GUID text matches whatever its letter
                        // case.
                        if (info.SubConnectionType.ToUpper() == AddOnIdentifiers.AddOnGuid.ToString().ToUpper())
                        {
                            // If several entries match, each one overwrites the same DataEntry
                            // software fields, so the values from the last match are the ones
                            // kept.
                            var serialConfig = SerialDataEntryConfiguration.FromXml(info.Data);
                            info.SubConnectionType = string.Empty;
                            info.DataEntryConnectionType = DataEntryConnectionType.MicrosoftDotNetSoftwareSerial;
                            c.DataEntry.Software = serialConfig.Software;
                            c.DataEntry.SoftwareSerials = serialConfig.Serial;
                            c.DataEntry.SoftwareUserName = serialConfig.RegistrationName;
                            c.DataEntry.SoftwareVersion = serialConfig.Version;
                            updated = true;
                        }
                    }
                }
                // Data-entry connections are left with SubMode 0, whatever value they had before.
                if (c.SubMode != 0)
                {
                    c.SubMode = 0;
                    updated = true;
                }
            }


            if (!string.IsNullOrEmpty(c.CommandLineWorkingDirectory))
            {
                // After this step, a set working directory and the default-directory flag are
                // never both on.
                if (c.Cmd.UseDefaultWorkingDirectory)
                {
                    c.Cmd.UseDefaultWorkingDirectory = false;
                    updated = true;
                }
            }

            if (c.VPN.Mode == VPNMode.StaticRouting)
            {
                c.VPN.Mode = VPNMode.CustomCommands;
                updated = true;
            }

            if (c.VPN.Application == VPNApplication.None)
            {
                // The phonebook type is inferred only when no VPN application and no type are set
                // but a phonebook value exists.
                if (c.VPN.PhoneBookType == PhonebookTypeList.None)
                {
                    if (!string.IsNullOrEmpty(c.VPN.Phonebook))
                    {
                        c.VPN.PhoneBookType = PhonebookTypeList.RASPhoneBook;
                        updated = true;
                    }
                }
            }

            return updated;
        }
    }
}
