/*
 * Collects a machine's hardware and software inventory into one flat object, built from a set of
 * remote query results. Each UpdateFrom method copies one kind of source object into the matching
 * properties, and each can be called on its own in any order. Calling one again overwrites what it
 * set before. A null source leaves its properties unchanged, except for the operating-system and
 * time-zone methods, which first reset their nested object. Installed programs and hotfixes are
 * sorted before they are stored; accounts, disks, processors and adapters keep their source order.
 */
#pragma warning disable 1591

namespace App.Connections {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.Utils;
    
    
    /// <summary>
    /// Plain data holder: properties start at their defaults and stay that way until the matching
    /// UpdateFrom method runs.
    /// </summary>
    public class SystemInventory {
        
        /// <summary>
        /// A single display string built by UpdateFromBios from a format read from the string
        /// table, not a raw field of the source.
        /// </summary>
        public string Bios { get; set; }
        
        public string BiosManufacturer { get; set; }
        
        /// <summary>
        /// Filled from the operating-system source's CSName, not from the computer-system source.
        /// </summary>
        public string ComputerName { get; set; }
        
        public string Domain { get; set; }
        
        public int ExtendedError { get; set; }
        
        public ulong FreePhysicalMemory { get; set; }
        
        public ulong FreeVirtualMemory { get; set; }
        
        /// <summary>
        /// The operating-system install date; each installed program and hotfix carries its own
        /// separate InstallDate.
        /// </summary>
        public DateTime InstallDate { get; set; }
        
        public string IPAddress { get; set; }
        
        public DateTime LastBootUpTime { get; set; }
        
        public LocalAccount[] LocalAccounts { get; set; }
        
        public string Locale { get; set; }
        
        public LogicalDisk[] LogicalDrives { get; set; }
        
        /// <summary>
        /// Holds only the first adapter's MAC address, copied when UpdateFromNetworkAdapters gets a
        /// non-empty array; it stays unchanged for an empty array.
        /// </summary>
        public string MACAddress { get; set; }
        
        public NetworkAdapter[] NetworkAdapters { get; set; }
        
        public uint NumberOfProcessors { get; set; }
        
        public string Osmanufacturer { get; set; }
        
        /// <summary>
        /// Only the part of the source name before the first separator character read from the
        /// string table.
        /// </summary>
        public string Osname { get; set; }
        
        public OsVersion Osversion { get; set; }
        
        public ulong PageFileSize { get; set; }
        
        public Processor[] Processors { get; set; }
        
        public InstalledProgram[] Products { get; set; }
        
        public QuickFixEngineering[] QuickFixEngineerings { get; set; }
        
        public string SerialNumber { get; set; }
        
        public string SystemManufacturer { get; set; }
        
        public string SystemModel { get; set; }
        
        public string SystemType { get; set; }
        
        public TimeZoneSetting Timezone { get; set; }
        
        public ulong TotalPhysicalMemory { get; set; }
        
        public ulong TotalVirtualMemory { get; set; }
        
        public string WindowsDirectory { get; set; }
        
        /// <summary>
        /// Does nothing on null, so Bios, BiosManufacturer and SerialNumber keep their earlier
        /// values.
        /// </summary>
        public void UpdateFromBios(RemoteBios bios) {
            if (bios == null) {
                return;
            }
            string caption = bios.Caption;
            // The release date is passed through the humanizer, so Bios holds formatted text
            // rather than a DateTime.
            string releaseDate = DateTimeHumanizer.FormatDate(bios.ReleaseDate, false);
            string manufacturer = bios.Manufacturer;
            // NullToEmpty runs before Trim so that a missing manufacturer or caption does not
            // throw; the release-date argument gets neither step.
            Bios = string.Format(StringTable.ReadString(576839), StringUtils.NullToEmpty(manufacturer).Trim(), StringUtils.NullToEmpty(caption).Trim(), releaseDate);
            // BiosManufacturer keeps the untrimmed value, unlike the copy placed inside Bios.
            BiosManufacturer = manufacturer;
            SerialNumber = bios.SerialNumber;
        }
        
        /// <summary>
        /// Osversion is replaced before the null check, so after any call it is non-null; on null
        /// input its numeric fields are all zero and Description is null.
        /// </summary>
        public void UpdateFromOperatingSystem(RemoteOperatingSystem operatingSystem) {
            Osversion = new OsVersion();
            if (operatingSystem == null) {
                return;
            }
            Osversion.BuildVersion = operatingSystem.BuildNumber;
            // The description combines version, CSD version and build number through a format
            // string read from the string table.
            Osversion.Description = string.Format(StringTable.ReadString(576864), operatingSystem.Version, operatingSystem.CSDVersion, operatingSystem.BuildNumber);
            InstallDate = operatingSystem.InstallDate;
            Osversion.ServicePackMajor = operatingSystem.ServicePackMajorVersion;
            Osversion.ServicePackMinor = operatingSystem.ServicePackMinorVersion;
            Osversion.Type = operatingSystem.OSType;
            LastBootUpTime = operatingSystem.LastBootUpTime;
            // The version text is split on the characters of a string-table entry, and the first
            // two parts become Major and Minor.
            string[] versionParts = operatingSystem.Version.Split(StringTable.ReadString(99).ToCharArray());
            // uint.Parse throws when the version has fewer than two parts or a part is not
            // numeric. The fields set above this point then keep their new values, while the
            // fields below keep their old ones.
            Osversion.Major = uint.Parse(versionParts[0]);
            Osversion.Minor = uint.Parse(versionParts[1]);
            // Split always returns at least one element, so index 0 is safe; if no separator is
            // present, the whole name is kept.
            Osname = operatingSystem.Name.Split(StringTable.ReadString(68089).ToCharArray())[0];
            Osmanufacturer = operatingSystem.Manufacturer;
            Locale = operatingSystem.Locale;
            WindowsDirectory = operatingSystem.WindowsDirectory;
            FreeVirtualMemory = operatingSystem.FreeVirtualMemory;
            TotalVirtualMemory = operatingSystem.TotalVirtualMemorySize;
            FreePhysicalMemory = operatingSystem.FreePhysicalMemory;
            TotalPhysicalMemory = operatingSystem.TotalVisibleMemorySize;
            PageFileSize = operatingSystem.SizeStoredInPagingFiles;
            ComputerName = operatingSystem.CSName;
        }
        
        /// <summary>
        /// As with Osversion, Timezone is always a fresh object after the call; on null input its
        /// Description stays empty because of the TimeZoneSetting constructor.
        /// </summary>
        public void UpdateFromTimeZone(RemoteTimeZone timeZone) {
            Timezone = new TimeZoneSetting();
            if (timeZone == null) {
                return;
            }
            Timezone.Description = timeZone.Description;
        }
        
        public void UpdateFromComputerSystem(RemoteComputerSystem computerSystem) {
            if (computerSystem == null) {
                return;
            }
            SystemManufacturer = computerSystem.Manufacturer;
            SystemModel = computerSystem.Model;
            SystemType = computerSystem.SystemType;
            Domain = computerSystem.Domain;
            NumberOfProcessors = computerSystem.NumberOfProcessors;
        }
        
        /// <summary>
        /// A null array leaves Products unchanged, while an empty array stores an empty sorted
        /// array.
        /// </summary>
        public void UpdateFromPrograms(RemoteProgram[] programs) {
            if (programs == null) {
                return;
            }
            // Select is lazy; the conversion runs only when ToSortedArray copies the sequence into
            // a list.
            IEnumerable<InstalledProgram> installedPrograms = programs.Select(ToInstalledProgram);
            Products = ToSortedArray(installedPrograms);
        }
        
        public void UpdateFromQuickFixEngineerings(RemoteQuickFixEngineering[] quickFixEngineerings) {
            if (quickFixEngineerings == null) {
                return;
            }
            IEnumerable<QuickFixEngineering> hotFixes = quickFixEngineerings.Select(ToQuickFixEngineering);
            QuickFixEngineerings = ToSortedArray(hotFixes);
        }
        
        /// <summary>
        /// Accounts are converted in source order without sorting; a null array leaves
        /// LocalAccounts unchanged.
        /// </summary>
        public void UpdateFromAccounts(RemoteAccount[] accounts) {
            if (accounts == null) {
                return;
            }
            LocalAccounts = accounts.Select(ToLocalAccount).ToArray();
        }
        
        /// <summary>
        /// Disks keep source order; a null array leaves LogicalDrives unchanged.
        /// </summary>
        public void UpdateFromLogicalDisks(RemoteLogicalDisk[] logicalDisks) {
            if (logicalDisks == null) {
                return;
            }
            LogicalDrives = logicalDisks.Select(ToLogicalDisk).ToArray();
        }
        
        /// <summary>
        /// The output array has the same length and order as the input, so index i of Processors
        /// always matches index i of the source.
        /// </summary>
        public void UpdateFromProcessors(RemoteProcessor[] processors) {
            if (processors == null) {
                return;
            }
            Processors = new Processor[processors.Length];
            for (int index = 0; index < processors.Length; index++) {
                RemoteProcessor remoteProcessor = processors[index];
                Processor processor = new Processor();
                // Trim runs directly on the name, so every source processor needs a non-null Name.
                processor.Name = remoteProcessor.Name.Trim();
                processor.Architecture = remoteProcessor.Architecture.ToString();
                processor.Speed = remoteProcessor.CurrentClockSpeed;
                Processors[index] = processor;
            }
        }
        
        /// <summary>
        /// A null array leaves both MACAddress and NetworkAdapters unchanged.
        /// </summary>
        public void UpdateFromNetworkAdapters(RemoteNetworkAdaptor[] adaptors) {
            if (adaptors == null) {
                return;
            }
            if (adaptors.Length > 0) {
                MACAddress = adaptors[0].MACAddress;
            }
            NetworkAdapters = new NetworkAdapter[adaptors.Length];
            for (int index = 0; index < adaptors.Length; index++) {
                RemoteNetworkAdaptor adaptor = adaptors[index];
                // The adapter's Description becomes its Name here.
                NetworkAdapter adapter = new NetworkAdapter {
                    DHCPEnabled = adaptor.DHCPEnabled,
                    Name = adaptor.Description,
                    MACAddress = adaptor.MACAddress,
                    DatabasePath = adaptor.DatabasePath
                };
                // Each adapter gets its own address list, so one adapter's bad entries do not
                // affect the next.
                List<NetworkAddress> addresses = new List<NetworkAddress>();
                if (adaptor.IPAddress != null) {
                    // Addresses and subnets are paired by index: IPAddress[i] goes with
                    // IPSubnet[i].
                    for (int addressIndex = 0; addressIndex < adaptor.IPAddress.Length; addressIndex++) {
                        try {
                            string address = adaptor.IPAddress[addressIndex];
                            string subnet = string.Empty;
                            // If the subnet array is missing or shorter than the address array,
                            // the subnet for this index stays the empty-string placeholder.
                            if (adaptor.IPSubnet != null && adaptor.IPSubnet.Length > addressIndex) {
                                subnet = adaptor.IPSubnet[addressIndex];
                            }
                            NetworkAddress networkAddress = new NetworkAddress();
                            // If parsing the address or the subnet throws, the empty catch drops
                            // only this pair and the loop goes on to the next address.
                            networkAddress.Address = System.Net.IPAddress.Parse(address);
                            networkAddress.Subnet = System.Net.IPAddress.Parse(subnet);
                            addresses.Add(networkAddress);
                        } catch {
                        }
                    }
                }
                // An adapter whose IPAddress is null, or whose pairs all fail to parse, gets an
                // empty array rather than null.
                adapter.Networkaddress = addresses.ToArray();
                NetworkAdapters[index] = adapter;
            }
        }
        
        /// <summary>
        /// Returns the parsed value when TryParse succeeds and the default otherwise; for example
        /// "5" gives 5, while "abc" or null gives defaultValue.
        /// </summary>
        private static int ParseInt(string value, int defaultValue = 0) {
            int result = defaultValue;
            int parsed;
            if (int.TryParse(value, out parsed)) {
                result = parsed;
            }
            return result;
        }
        
        /// <summary>
        /// Copies the lazy sequence into a list, sorts it by HotFixID and returns an array.
        /// List.Sort is not stable, so entries with equal IDs may come out in any relative order.
        /// </summary>
        private static QuickFixEngineering[] ToSortedArray(IEnumerable<QuickFixEngineering> items) {
            List<QuickFixEngineering> list = new List<QuickFixEngineering>(items);
            list.Sort(CompareByHotFixId);
            return list.ToArray();
        }
        
        /// <summary>
        /// Same pattern as the hotfix overload, but ordered by vendor and then by name.
        /// </summary>
        private static InstalledProgram[] ToSortedArray(IEnumerable<InstalledProgram> items) {
            List<InstalledProgram> list = new List<InstalledProgram>(items);
            list.Sort(CompareByVendorAndName);
            return list.ToArray();
        }
        
        /// <summary>
        /// Copies the fields one to one, except InstallState, whose text becomes an int through
        /// ParseInt with 0 as the fallback, and WordCount, which is cast explicitly to int.
        /// </summary>
        private static InstalledProgram ToInstalledProgram(RemoteProgram program) {
            return new InstalledProgram {
                AssignmentType = program.AssignmentType,
                Caption = program.Caption,
                Description = program.Description,
                IdentifyingNumber = program.IdentifyingNumber,
                InstallDate = program.InstallDate,
                InstallLocation = program.InstallLocation,
                InstallState = ParseInt(program.InstallState, 0),
                HelpLink = program.HelpLink,
                HelpTelephone = program.HelpTelephone,
                InstallSource = program.InstallSource,
                Language = program.Language,
                LocalPackage = program.LocalPackage,
                Name = program.Name,
                PackageCache = program.PackageCache,
                PackageCode = program.PackageCode,
                PackageName = program.PackageName,
                ProductID = program.ProductID,
                RegOwner = program.RegOwner,
                RegCompany = program.RegCompany,
                SKUNumber = program.SKUNumber,
                Transforms = program.Transforms,
                URLInfoAbout = program.URLInfoAbout,
                URLUpdateInfo = program.URLUpdateInfo,
                Vendor = program.Vendor,
                WordCount = (int)program.WordCount,
                Version = program.Version
            };
        }
        
        /// <summary>
        /// One-to-one copy of every hotfix field; no parsing or conversion.
        /// </summary>
        private static QuickFixEngineering ToQuickFixEngineering(RemoteQuickFixEngineering hotFix) {
            return new QuickFixEngineering {
                Name = hotFix.Name,
                Caption = hotFix.Caption,
                Description = hotFix.Description,
                InstallDate = hotFix.InstallDate,
                CSName = hotFix.CSName,
                FixComments = hotFix.FixComments,
                FixStatus = hotFix.FixStatus,
                HotFixID = hotFix.HotFixID,
                InstalledBy = hotFix.InstalledBy,
                InstalledOn = hotFix.InstalledOn,
                ServicePackInEffect = hotFix.ServicePackInEffect
            };
        }
        
        /// <summary>
        /// The numeric SIDType is cast to SIDTypes; C# enum casts do not validate, so a number with
        /// no named member is stored as-is. The source Status becomes AccountStatus.
        /// </summary>
        private static LocalAccount ToLocalAccount(RemoteAccount account) {
            return new LocalAccount {
                Domain = account.Domain,
                Name = account.Name,
                InstallDate = account.InstallDate,
                Description = account.Description,
                SID = account.SID,
                SIDType = (SIDTypes)account.SIDType,
                Caption = account.Caption,
                AccountStatus = account.Status,
                ClassName = account.ClassName
            };
        }
        
        /// <summary>
        /// DriveType is cast to DriveTypes without validation, like SIDType above; FreeSpace and
        /// FileSystem are copied into the differently cased properties.
        /// </summary>
        private static LogicalDisk ToLogicalDisk(RemoteLogicalDisk disk) {
            return new LogicalDisk {
                Name = disk.Name,
                Size = disk.Size,
                Freespace = disk.FreeSpace,
                Filesystem = disk.FileSystem,
                Drivetype = (DriveTypes)disk.DriveType
            };
        }
        
        /// <summary>
        /// Used by List.Sort; two null entries compare equal.
        /// </summary>
        private static int CompareByHotFixId(QuickFixEngineering x, QuickFixEngineering y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                }
                return -1;
            }
            if (y == null) {
                return 0;
            }
            // For two non-null entries, HotFixIDs are compared ordinally, by character code and
            // not by culture, so uppercase letters sort before lowercase ones.
            return string.Compare(x.HotFixID, y.HotFixID, StringComparison.Ordinal);
        }
        
        /// <summary>
        /// Used by List.Sort; two null entries compare equal.
        /// </summary>
        private static int CompareByVendorAndName(InstalledProgram x, InstalledProgram y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                }
                return -1;
            }
            if (y == null) {
                return 0;
            }
            // The == check is string value equality, so two null vendors also count as equal and
            // fall through to the name comparison.
            if (x.Vendor == y.Vendor) {
                // Same vendor: order by name, for example ("Acme","Zed") sorts after
                // ("Acme","Alpha").
                return string.Compare(x.Name, y.Name, StringComparison.Ordinal);
            }
            // Different vendors: order by vendor alone, for example "Beta" after "Acme";
            // string.Compare puts a null vendor before any non-null one.
            return string.Compare(x.Vendor, y.Vendor, StringComparison.Ordinal);
        }
        
        /// <summary>
        /// One IP address with its subnet mask, both already parsed; UpdateFromNetworkAdapters only
        /// creates one when both parse.
        /// </summary>
        public class NetworkAddress {
            
            public System.Net.IPAddress Address { get; set; }
            
            public System.Net.IPAddress Subnet { get; set; }
        }
        
        /// <summary>
        /// Flattened copy of one remote account, built by ToLocalAccount.
        /// </summary>
        public class LocalAccount {
            
            public string AccountStatus { get; set; }
            
            public string Caption { get; set; }
            
            public string ClassName { get; set; }
            
            public string Description { get; set; }
            
            public string Domain { get; set; }
            
            public DateTime InstallDate { get; set; }
            
            public string Name { get; set; }
            
            public string SID { get; set; }
            
            public SIDTypes SIDType { get; set; }
        }
        
        /// <summary>
        /// Flattened copy of one remote logical disk; the size fields are copied without unit
        /// conversion.
        /// </summary>
        public class LogicalDisk {
            
            public DriveTypes Drivetype { get; set; }
            
            public string Filesystem { get; set; }
            
            public ulong Freespace { get; set; }
            
            public string Name { get; set; }
            
            public ulong Size { get; set; }
        }
        
        /// <summary>
        /// One adapter and its parsed address pairs; Networkaddress is never null when filled by
        /// UpdateFromNetworkAdapters.
        /// </summary>
        public class NetworkAdapter {
            
            public string DatabasePath { get; set; }
            
            public bool DHCPEnabled { get; set; }
            
            public string MACAddress { get; set; }
            
            public string Name { get; set; }
            
            public NetworkAddress[] Networkaddress { get; set; }
        }
        
        /// <summary>
        /// Version details split out of the operating-system source. Major and Minor come from
        /// parsing the version text; the other fields are copied directly.
        /// </summary>
        public class OsVersion {
            
            public uint BuildVersion { get; set; }
            
            public string Description { get; set; }
            
            public uint Major { get; set; }
            
            public uint Minor { get; set; }
            
            public uint ServicePackMajor { get; set; }
            
            public uint ServicePackMinor { get; set; }
            
            public uint Type { get; set; }
        }
        
        /// <summary>
        /// Processor name, trimmed, plus its architecture as text and the source CurrentClockSpeed
        /// as Speed.
        /// </summary>
        public class Processor {
            
            public string Architecture { get; set; }
            
            public string Name { get; set; }
            
            public uint Speed { get; set; }
        }
        
        /// <summary>
        /// Flattened copy of one remote program. Only InstallState and WordCount change type on the
        /// way in; products are sorted by Vendor and then Name.
        /// </summary>
        public class InstalledProgram {
            
            public int AssignmentType { get; set; }
            
            public string Caption { get; set; }
            
            public string Description { get; set; }
            
            public string HelpLink { get; set; }
            
            public string HelpTelephone { get; set; }
            
            public string IdentifyingNumber { get; set; }
            
            public DateTime InstallDate { get; set; }
            
            public string InstallLocation { get; set; }
            
            public string InstallSource { get; set; }
            
            public int InstallState { get; set; }
            
            public string Language { get; set; }
            
            public string LocalPackage { get; set; }
            
            public string Name { get; set; }
            
            public string PackageCache { get; set; }
            
            public string PackageCode { get; set; }
            
            public string PackageName { get; set; }
            
            public string ProductID { get; set; }
            
            public string RegCompany { get; set; }
            
            public string RegOwner { get; set; }
            
            public string SKUNumber { get; set; }
            
            public string Transforms { get; set; }
            
            public string URLInfoAbout { get; set; }
            
            public string URLUpdateInfo { get; set; }
            
            public string Vendor { get; set; }
            
            public string Version { get; set; }
            
            public int WordCount { get; set; }
        }
        
        /// <summary>
        /// Flattened copy of one remote hotfix; HotFixID is the sort key for QuickFixEngineerings.
        /// </summary>
        public class QuickFixEngineering {
            
            public string Caption { get; set; }
            
            public string CSName { get; set; }
            
            public string Description { get; set; }
            
            public string FixComments { get; set; }
            
            public string FixStatus { get; set; }
            
            public string HotFixID { get; set; }
            
            public DateTime InstallDate { get; set; }
            
            public string InstalledBy { get; set; }
            
            public string InstalledOn { get; set; }
            
            public string Name { get; set; }
            
            public string ServicePackInEffect { get; set; }
        }
        
        public class TimeZoneSetting {
            
            /// <summary>
            /// Starts Description as empty rather than null, so a time zone reset by a null source
            /// still has a non-null description.
            /// </summary>
            public TimeZoneSetting() {
                Description = string.Empty;
            }
            
            public string Description { get; set; }
        }
        
        /// <summary>
        /// Target of the cast in ToLogicalDisk; the numbers match the source drive-type codes one
        /// to one, and values outside 0 to 6 are still stored.
        /// </summary>
        public enum DriveTypes {
            
            Unknown = 0,
            
            No_Root_Directory = 1,
            
            Removable_Disk = 2,
            
            Local_Disk = 3,
            
            Network_Drive = 4,
            
            Compact_Disc = 5,
            
            RAM_Disk = 6,
        }
        
        /// <summary>
        /// Target of the cast in ToLocalAccount; starts at 1, so a source value of 0 is stored as
        /// an unnamed member.
        /// </summary>
        public enum SIDTypes {
            
            User = 1,
            
            Group = 2,
            
            Domain = 3,
            
            Alias = 4,
            
            WellKnownGroup = 5,
            
            DeletedAccount = 6,
            
            Invalid = 7,
            
            Unknown = 8,
            
            Computer = 9,
        }
        
        /// <summary>
        /// Result codes with Success as 0.
        /// </summary>
        public enum Status {
            
            Success = 0,
            
            AuthenticateFailure = 1,
            
            UnauthorizedAccess = 2,
            
            RPCServicesUnavailable = 3,
        }
    }
}

#pragma warning restore 1591
