/*
 * Works out where the application keeps its data, settings, logs, templates, icons, playlists and
 * per-data-source folders, and offers small helpers for file names, extensions, type descriptions,
 * hashing, PATH lookup and writing text files. ApplicationFolder is the hub: it picks the data
 * root from an override file beside the executable, then a registry value, then the macOS
 * Application Support folder, and records the winning branch in OptionSource. Most other paths
 * combine that root or BaseFolder with a name, and many getters create the folder they return as a
 * side effect. Getters are recomputed on each read, except for the static caches of the executable
 * directory, user data root, library root, registry directory and settings file path, which keep
 * their first result. Configuration values from AppConfig and AppSettings can redirect the log,
 * image, template, playlist and offline locations.
 */
using MonoMac.Foundation;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace App.Connections
{
    public static class AppPaths
    {
        /// <summary>
        /// Labels which branch of ApplicationFolder produced the data folder. Unknown is the zero
        /// value, so OptionSource reads Unknown until ApplicationFolder has been read once.
        /// </summary>
        public enum OptionSourceEnum
        {
            Unknown,
            InstallDir,
            LocalApplicationSettings,
            RoamingApplicationSettings,
            Registry,
            Override,
        }

        public static string LocalDataFolderOverride;
        public static string LogFolderOverride;
        public static string TemplateFolderOverride;

        /// <summary>
        /// Maps extension keys to display descriptions. GetFileTypeDescription consults it before
        /// the registry. Several keys share one description. Keys must be distinct, because a
        /// duplicate makes the collection initializer throw while the type initializes, and that
        /// breaks every member of AppPaths. Lookups lowercase the extension first, so a key
        /// containing upper-case letters would never match.
        /// </summary>
        private static readonly Dictionary<string, string> fileTypeDescriptions = new Dictionary<string, string>() 
        {
            { StringTable.ReadString(69432), StringTable.ReadString(69457) },
            { StringTable.ReadString(69514), StringTable.ReadString(69533) },
            { StringTable.ReadString(69584), StringTable.ReadString(69599) },
            { StringTable.ReadString(69648), StringTable.ReadString(69655) },
            { StringTable.ReadString(69700), StringTable.ReadString(69709) },
            { StringTable.ReadString(69734), StringTable.ReadString(69709) },
            { StringTable.ReadString(69745), StringTable.ReadString(69709) },
            { StringTable.ReadString(69756), StringTable.ReadString(69765) },
            { StringTable.ReadString(69786), StringTable.ReadString(69797) },
            { StringTable.ReadString(69838), StringTable.ReadString(69845) },
            { StringTable.ReadString(69868), StringTable.ReadString(69877) },
            { StringTable.ReadString(69908), StringTable.ReadString(69921) },
            { StringTable.ReadString(69960), StringTable.ReadString(69599) },
            { StringTable.ReadString(64489), StringTable.ReadString(69969) },
            { StringTable.ReadString(69988), StringTable.ReadString(69997) },
            { StringTable.ReadString(70038), StringTable.ReadString(70047) },
            { StringTable.ReadString(70066), StringTable.ReadString(69599) },
            { StringTable.ReadString(70079), StringTable.ReadString(70090) },
            { StringTable.ReadString(70127), StringTable.ReadString(70136) },
            { StringTable.ReadString(70189), StringTable.ReadString(70198) },
            { StringTable.ReadString(70233), StringTable.ReadString(70242) },
            { StringTable.ReadString(70259), StringTable.ReadString(70268) },
            { StringTable.ReadString(70313), StringTable.ReadString(70322) },
            { StringTable.ReadString(70343), StringTable.ReadString(70268) },
            { StringTable.ReadString(70352), StringTable.ReadString(70361) },
            { StringTable.ReadString(70390), StringTable.ReadString(70361) },
            { StringTable.ReadString(70401), StringTable.ReadString(69599) },
            { StringTable.ReadString(70410), StringTable.ReadString(69599) },
            { StringTable.ReadString(70419), StringTable.ReadString(69599) },
            { StringTable.ReadString(70428), StringTable.ReadString(70437) },
            { StringTable.ReadString(70474), StringTable.ReadString(70485) },
            { StringTable.ReadString(70629), StringTable.ReadString(70640) },
            { StringTable.ReadString(70784), StringTable.ReadString(70795) },
            { StringTable.ReadString(70892), StringTable.ReadString(70903) },
            { StringTable.ReadString(71000), StringTable.ReadString(71009) },
            { StringTable.ReadString(71048), StringTable.ReadString(70322) },
            { StringTable.ReadString(71055), StringTable.ReadString(71064) },
            { StringTable.ReadString(71099), StringTable.ReadString(70268) },
            { StringTable.ReadString(71108), StringTable.ReadString(69655) },
            { StringTable.ReadString(71117), StringTable.ReadString(71126) },
            { StringTable.ReadString(2178), StringTable.ReadString(69599) },
            { StringTable.ReadString(71153), StringTable.ReadString(71160) },
            { StringTable.ReadString(71209), StringTable.ReadString(71218) },
            { StringTable.ReadString(71237), StringTable.ReadString(71248) },
            { StringTable.ReadString(71281), StringTable.ReadString(71294) },
            { StringTable.ReadString(71335), StringTable.ReadString(71346) },
            { StringTable.ReadString(71383), StringTable.ReadString(71392) },
            { StringTable.ReadString(71427), StringTable.ReadString(71436) },
            { StringTable.ReadString(71485), StringTable.ReadString(9665) },
            { StringTable.ReadString(71494), StringTable.ReadString(9665) },
            { StringTable.ReadString(71505), StringTable.ReadString(71514) },
            { StringTable.ReadString(64462), StringTable.ReadString(71561) },
            { StringTable.ReadString(71586), StringTable.ReadString(71595) },
            { StringTable.ReadString(71622), StringTable.ReadString(71631) },
            { StringTable.ReadString(71650), StringTable.ReadString(71595) },
            { StringTable.ReadString(71659), StringTable.ReadString(71670) },
            { StringTable.ReadString(71691), StringTable.ReadString(71670) },
            { StringTable.ReadString(71700), StringTable.ReadString(71711) },
            { StringTable.ReadString(71768), StringTable.ReadString(71777) },
            { StringTable.ReadString(71796), StringTable.ReadString(71805) },
            { StringTable.ReadString(71826), StringTable.ReadString(71805) },
            { StringTable.ReadString(64471), StringTable.ReadString(71805) },
            { StringTable.ReadString(71837), StringTable.ReadString(71844) },
            { StringTable.ReadString(71893), StringTable.ReadString(71902) },
            { StringTable.ReadString(71923), StringTable.ReadString(71936) },
            { StringTable.ReadString(71975), StringTable.ReadString(69599) },
            { StringTable.ReadString(71984), StringTable.ReadString(69599) },
            { StringTable.ReadString(71993), StringTable.ReadString(72002) },
            { StringTable.ReadString(72033), StringTable.ReadString(72042) },
            { StringTable.ReadString(72073), StringTable.ReadString(72042) },
            { StringTable.ReadString(72082), StringTable.ReadString(72042) },
            { StringTable.ReadString(72091), StringTable.ReadString(72100) },
            { StringTable.ReadString(72135), StringTable.ReadString(72144) },
            { StringTable.ReadString(72167), StringTable.ReadString(72176) },
            { StringTable.ReadString(72209), StringTable.ReadString(72218) },
            { StringTable.ReadString(72265), StringTable.ReadString(72280) },
            { StringTable.ReadString(72325), StringTable.ReadString(72332) },
            { StringTable.ReadString(72377), StringTable.ReadString(72388) },
            { StringTable.ReadString(72409), StringTable.ReadString(71902) },
            { StringTable.ReadString(72418), StringTable.ReadString(71902) },
            { StringTable.ReadString(72429), StringTable.ReadString(72438) },
            { StringTable.ReadString(72477), StringTable.ReadString(72486) },
            { StringTable.ReadString(72517), StringTable.ReadString(72530) },
            { StringTable.ReadString(72565), StringTable.ReadString(72574) },
            { StringTable.ReadString(72595), StringTable.ReadString(72574) },
            { StringTable.ReadString(72604), StringTable.ReadString(72613) },
            { StringTable.ReadString(72632), StringTable.ReadString(72641) },
            { StringTable.ReadString(72662), StringTable.ReadString(72641) },
            { StringTable.ReadString(72673), StringTable.ReadString(72641) },
            { StringTable.ReadString(72682), StringTable.ReadString(72574) },
            { StringTable.ReadString(72693), StringTable.ReadString(72700) },
            { StringTable.ReadString(72745), StringTable.ReadString(72388) },
            { StringTable.ReadString(72754), StringTable.ReadString(72100) },
            { StringTable.ReadString(72763), StringTable.ReadString(69997) },
            { StringTable.ReadString(72770), StringTable.ReadString(72779) },
            { StringTable.ReadString(72810), StringTable.ReadString(72819) },
            { StringTable.ReadString(72850), StringTable.ReadString(72859) },
            { StringTable.ReadString(72906), StringTable.ReadString(72915) },
            { StringTable.ReadString(72936), StringTable.ReadString(72945) },
            { StringTable.ReadString(72974), StringTable.ReadString(72983) },
            { StringTable.ReadString(73014), StringTable.ReadString(73023) },
            { StringTable.ReadString(73072), StringTable.ReadString(73081) },
            { StringTable.ReadString(73128), StringTable.ReadString(72915) },
            { StringTable.ReadString(73137), StringTable.ReadString(72915) },
            { StringTable.ReadString(64480), StringTable.ReadString(73148) },
            { StringTable.ReadString(73167), StringTable.ReadString(73176) },
            { StringTable.ReadString(73223), StringTable.ReadString(72176) },
            { StringTable.ReadString(73232), StringTable.ReadString(72176) },
            { StringTable.ReadString(73243), StringTable.ReadString(73252) },
            { StringTable.ReadString(73299), StringTable.ReadString(73308) },
            { StringTable.ReadString(73367), StringTable.ReadString(73378) },
            { StringTable.ReadString(73526), StringTable.ReadString(73537) },
            { StringTable.ReadString(73677), StringTable.ReadString(73688) },
            { StringTable.ReadString(73830), StringTable.ReadString(73841) },
            { StringTable.ReadString(73944), StringTable.ReadString(73955) },
            { StringTable.ReadString(74072), StringTable.ReadString(74083) },
            { StringTable.ReadString(74192), StringTable.ReadString(74203) },
            { StringTable.ReadString(74314), StringTable.ReadString(69655) },
            { StringTable.ReadString(74321), StringTable.ReadString(69765) },
            { StringTable.ReadString(74330), StringTable.ReadString(72486) },
            { StringTable.ReadString(74337), StringTable.ReadString(74346) },
            { StringTable.ReadString(74381), StringTable.ReadString(74346) },
            { StringTable.ReadString(74392), StringTable.ReadString(74399) },
            { StringTable.ReadString(74440), StringTable.ReadString(74399) },
            { StringTable.ReadString(74449), StringTable.ReadString(74458) },
            { StringTable.ReadString(74495), StringTable.ReadString(74504) },
            { StringTable.ReadString(74543), StringTable.ReadString(74552) },
            { StringTable.ReadString(74575), StringTable.ReadString(74582) },
            { StringTable.ReadString(74639), StringTable.ReadString(74650) },
            { StringTable.ReadString(74689), StringTable.ReadString(74698) },
            { StringTable.ReadString(74715), StringTable.ReadString(74724) },
            { StringTable.ReadString(74751), StringTable.ReadString(74760) },
            { StringTable.ReadString(74779), StringTable.ReadString(74760) },
            { StringTable.ReadString(74790), StringTable.ReadString(74797) },
            { StringTable.ReadString(74830), StringTable.ReadString(74841) },
            { StringTable.ReadString(74878), StringTable.ReadString(72388) },
            { StringTable.ReadString(74889), StringTable.ReadString(74898) },
            { StringTable.ReadString(74941), StringTable.ReadString(74950) },
            { StringTable.ReadString(74987), StringTable.ReadString(74950) },
            { StringTable.ReadString(74996), StringTable.ReadString(74950) },
            { StringTable.ReadString(75005), StringTable.ReadString(74950) },
            { StringTable.ReadString(75014), StringTable.ReadString(75023) },
            { StringTable.ReadString(75056), StringTable.ReadString(75023) },
            { StringTable.ReadString(75067), StringTable.ReadString(69845) },
            { StringTable.ReadString(75076), StringTable.ReadString(69599) },
            { StringTable.ReadString(75083), StringTable.ReadString(75092) },
            { StringTable.ReadString(75145), StringTable.ReadString(75154) },
            { StringTable.ReadString(75205), StringTable.ReadString(75222) },
            { StringTable.ReadString(75265), StringTable.ReadString(75280) },
            { StringTable.ReadString(75321), StringTable.ReadString(75330) },
            { StringTable.ReadString(75357), StringTable.ReadString(75366) },
            { StringTable.ReadString(75425), StringTable.ReadString(74650) },
            { StringTable.ReadString(75430), StringTable.ReadString(75439) },
            { StringTable.ReadString(75474), StringTable.ReadString(75483) },
            { StringTable.ReadString(75518), StringTable.ReadString(75527) },
            { StringTable.ReadString(75562), StringTable.ReadString(75573) },
            { StringTable.ReadString(75616), StringTable.ReadString(75573) },
            { StringTable.ReadString(75633), StringTable.ReadString(75642) },
            { StringTable.ReadString(75663), StringTable.ReadString(75642) },
            { StringTable.ReadString(75674), StringTable.ReadString(74650) },
            { StringTable.ReadString(75681), StringTable.ReadString(75690) },
            { StringTable.ReadString(75741), StringTable.ReadString(69765) },
            { StringTable.ReadString(75750), StringTable.ReadString(75763) },
            { StringTable.ReadString(75802), StringTable.ReadString(75811) },
            { StringTable.ReadString(75852), StringTable.ReadString(75863) },
            { StringTable.ReadString(75884), StringTable.ReadString(75895) },
            { StringTable.ReadString(75944), StringTable.ReadString(75953) },
            { StringTable.ReadString(75976), StringTable.ReadString(75987) },
            { StringTable.ReadString(76024), StringTable.ReadString(76037) },
            { StringTable.ReadString(76088), StringTable.ReadString(76097) },
            { StringTable.ReadString(76130), StringTable.ReadString(76141) },
            { StringTable.ReadString(76190), StringTable.ReadString(76201) },
            { StringTable.ReadString(76246), StringTable.ReadString(76259) },
            { StringTable.ReadString(76320), StringTable.ReadString(75863) },
            { StringTable.ReadString(76329), StringTable.ReadString(76338) },
            { StringTable.ReadString(76369), StringTable.ReadString(76378) },
            { StringTable.ReadString(76421), StringTable.ReadString(76378) },
            { StringTable.ReadString(76434), StringTable.ReadString(76443) },
            { StringTable.ReadString(69366), StringTable.ReadString(76492) },
            { StringTable.ReadString(76523), StringTable.ReadString(76532) },
            { StringTable.ReadString(76563), StringTable.ReadString(76492) },
            { StringTable.ReadString(76572), StringTable.ReadString(76583) },
            { StringTable.ReadString(76715), StringTable.ReadString(76726) },
            { StringTable.ReadString(76864), StringTable.ReadString(76875) },
            { StringTable.ReadString(76968), StringTable.ReadString(76979) },
            { StringTable.ReadString(77078), StringTable.ReadString(77089) },
            { StringTable.ReadString(77182), StringTable.ReadString(77193) },
            { StringTable.ReadString(77300), StringTable.ReadString(77311) },
            { StringTable.ReadString(77352), StringTable.ReadString(77361) },
            { StringTable.ReadString(77424), StringTable.ReadString(77433) },
            { StringTable.ReadString(77472), StringTable.ReadString(77481) },
            { StringTable.ReadString(77510), StringTable.ReadString(77519) },
        };

        /// <summary>
        /// Cache for ExecutableDirectory; null or empty means not yet computed.
        /// </summary>
        private static string executableDirectory;

        /// <summary>
        /// Path.ChangeExtension replaces the extension of UserFolderPath, or appends one when the
        /// user folder name has none, so the result names a file that sits beside the user folder.
        /// </summary>
        public static string ApplicationSettingsPath
        {
            get { return Path.ChangeExtension(UserFolderPath, StringTable.ReadString(68896)); }
        }

        /// <summary>
        /// Built from SettingsFilePath, which is cached after its first read, so this keeps
        /// pointing at the first settings location even if names or overrides change later.
        /// </summary>
        public static string SettingsFileExtensionPath
        {
            get { return Path.ChangeExtension(SettingsFilePath, StringTable.ReadString(25082)); }
        }

        private static string userFolderName;

        /// <summary>
        /// A null or empty backing value falls back to the host's default, so assigning an empty
        /// string restores the default. The other name properties below follow the same pattern.
        /// </summary>
        public static string UserFolderName
        {
            get { return string.IsNullOrEmpty(userFolderName) ? ApplicationHost.Application.DefaultUserFolderName : userFolderName; }
            set { userFolderName = value; }
        }

        private static string settingsFileName;

        public static string SettingsFileName
        {
            get { return string.IsNullOrEmpty(settingsFileName) ? ApplicationHost.Application.DefaultSettingsFileName : settingsFileName; }
            set { settingsFileName = value; }
        }

        private static string logFileName;

        public static string LogFileName
        {
            get { return string.IsNullOrEmpty(logFileName) ? ApplicationHost.Application.DefaultLogFileName : logFileName; }
            set { logFileName = value; }
        }

        private static string templateFolderName;

        public static string TemplateFolderName
        {
            get { return string.IsNullOrEmpty(templateFolderName) ? ApplicationHost.Application.DefaultTemplateFolderName : templateFolderName; }
            set { templateFolderName = value; }
        }

        public static string LogsFolder 
        {
            get 
            {
                // The configured log path is used only when it is non-empty and already exists;
                // otherwise ApplicationFolder is used. A fixed subfolder name is appended in
                // either case, and nothing is created here.
                return FileUtils.Combine(!string.IsNullOrEmpty(AppConfig.ActionQueueSettings.ApplicationLogPath) && Directory.Exists(AppConfig.ActionQueueSettings.ApplicationLogPath) ? AppConfig.ActionQueueSettings.ApplicationLogPath : ApplicationFolder, StringTable.ReadString(68905)); 
            } 
        }

        public static string CurrentEntityFolder 
        { 
            get 
            { 
                // GetEntityFolder returns null when there is no current data source, and otherwise
                // creates the folder if it is missing.
                return GetEntityFolder(ConnectionHelper.CurrentDataSource); 
            } 
        }

        public static string ApplicationFolder 
        { 
            get
            {
                // An override file beside the executable beats every other source. Its presence
                // alone marks the source as Override, even when it leads back to UserDataRoot.
                if (System.IO.File.Exists(DataDirectoryFile))
                {
                    // The file is reread on every access and only its first line counts, so edits
                    // take effect on the next read without a restart.
                    string[] valores = System.IO.File.ReadAllLines(DataDirectoryFile);
                    OptionSource = OptionSourceEnum.Override;

                    if (valores.Length > 0)
                    {
                        string path = valores[0].Trim();

                        // A blank first line, or one equal to the marker string, selects the
                        // default root instead of a custom path.
                        if (string.IsNullOrEmpty(path) || path == StringTable.ReadString(99))
                        {
                            return UserDataRoot;
                        }

                        // Variables in the path are expanded. If expansion yields null or empty,
                        // that value is returned as it is, rather than UserDataRoot.
                        string val = AppServices.PathFormatting.ExpandPath(path);

                        if (!string.IsNullOrEmpty(val))
                        {
                            // The result of the creation attempt is ignored, so the expanded path
                            // is returned even if the folder could not be made.
                            if (!Directory.Exists(val))
                            {
                                bool b = FileUtils.CreateDirectory(val, false);
                            }
                        }

                        return val;
                    }

                    // The override file exists but has no lines, so the default root is used while
                    // the source stays Override.
                    return UserDataRoot;
                }
                
                // RegistryDataDirectory is looked up once and cached, and an empty string stands
                // for no registry value.
                if(!string.IsNullOrEmpty(RegistryDataDirectory))
                {
                    OptionSource = OptionSourceEnum.Registry;
                    return RegistryDataDirectory;
                }

                // Both branches return BaseFolder, which equals UserDataRoot here, as does the
                // final fallback. These branches therefore change only OptionSource. The
                // terminal-server check takes priority for the label.
                if (UseLocalApplicationFolder || IsTerminalServer)
                {
                    if(IsTerminalServer)
                    {
                        OptionSource = OptionSourceEnum.RoamingApplicationSettings;
                    }
                    else
                    {
                        OptionSource = OptionSourceEnum.LocalApplicationSettings;
                    }
                    return BaseFolder;
                }

                OptionSource = OptionSourceEnum.InstallDir;
                return UserDataRoot;
            }
        }


        /// <summary>
        /// Not cached, so it follows ApplicationFolder and UserFolderName on every read.
        /// </summary>
        public static string UserFolderPath { get { return FileUtils.Combine(ApplicationFolder, UserFolderName); } }


        private static string settingsFilePath;

        /// <summary>
        /// Computed once and then kept. Set SettingsFileName, and place any override file, before
        /// the first read, because later changes are ignored here and in the settings paths built
        /// from it.
        /// </summary>
        public static string SettingsFilePath 
        { 
            get
            {
                if (string.IsNullOrEmpty(settingsFilePath))
                {
                    settingsFilePath = FileUtils.Combine(AppPaths.ApplicationFolder, AppPaths.SettingsFileName);
                }

                return settingsFilePath;
            }
        }
        public static string LogFilePath { get { return FileUtils.Combine(ApplicationFolder, LogFileName); } }
        public static string TemplateFolderPath { get { return FileUtils.Combine(ApplicationFolder, TemplateFolderName); } }
        public static string PlaylistFolder
        {
            get
            {
                // Checks AppSettings.CurrentDataSource, while CurrentEntityFolder below uses
                // ConnectionHelper.CurrentDataSource. The two sources are read separately.
                if(AppSettings.CurrentDataSource == null)
                {
                    return string.Empty;
                }

                // This call creates the data-source folder under BaseFolder even when the flag
                // below then replaces the path.
                string path = GetDataSourceFolder(AppSettings.CurrentDataSource);

                if (AppConfig.ActionQueueSettings.UseCurrentDirectoryForPlayList)
                {
                    // CurrentEntityFolder is null when ConnectionHelper has no current data
                    // source, and the empty check below turns that into an empty result.
                    path = CurrentEntityFolder;
                }

                if (string.IsNullOrEmpty(path))
                {
                    return string.Empty;
                }

                // A fixed subfolder is appended with a trailing separator, so callers can
                // concatenate file names directly.
                string dir = StringUtils.EnsureTraillingSlash(FileUtils.Combine(path, StringTable.ReadString(68936)));

                if (!Directory.Exists(dir))
                {
                    bool b = FileUtils.CreateDirectory(dir, false);
                }
                return dir;
            }
        }

        /// <summary>
        /// Two string-table segments are joined with the platform separator and then placed under
        /// the bundle's Resources folder.
        /// </summary>
        public static string BundledResourcesFolder { get { return FileUtils.Combine(BundleResourcePath, StringTable.ReadString(68953) + Path.DirectorySeparatorChar + StringTable.ReadString(68966)); } }

        /// <summary>
        /// Uses the same directory choice as LogsFolder, but without the subfolder.
        /// </summary>
        public static string ExecutableLogPath 
        { 
            get 
            {
                string path = ApplicationFolder;

                if (!string.IsNullOrEmpty(AppConfig.ActionQueueSettings.ApplicationLogPath) && Directory.Exists(AppConfig.ActionQueueSettings.ApplicationLogPath))
                {
                    path = AppConfig.ActionQueueSettings.ApplicationLogPath;
                }
                
                // The last segment of ExecutableDataFolder gets its extension swapped and a suffix
                // appended. For example, a segment App.exe with extension E and suffix S gives App
                // followed by E and then S.
                string file = Path.ChangeExtension(Path.GetFileName(ExecutableDataFolder), StringTable.ReadString(68977)) + StringTable.ReadString(68986);

                return FileUtils.Combine(path, file);
            } 
        }

        /// <summary>
        /// Fixed name relative to ExecutableDirectory; existence is not checked.
        /// </summary>
        public static string BinaryRelativePath { get { return FileUtils.Combine(ExecutableDirectory, StringTable.ReadString(68993)); } }
        /// <summary>
        /// Prefix from the string table concatenated with the host product id.
        /// </summary>
        public static string ProductIdentifier { get { return StringTable.ReadString(45225) + ApplicationHost.Application.ProductId; } }
        public static string DefaultImageFolder 
        { 
            get 
            {
                // Order of choice: configured image path, then IconFolder. Environment variables
                // are expanded afterwards, so a configured path may contain them.
                string dir = AppConfig.ActionQueueSettings.DefaultImagePath;
                if (string.IsNullOrEmpty(dir))
                {
                    dir = IconFolder;
                }
                dir = StringUtils.EnsureTraillingSlash(Environment.ExpandEnvironmentVariables(dir));
                
                bool customDirExists = true;
                // A missing folder is created. customDirExists takes the creation result, so a
                // failed creation falls through to IconFolder.
                if (!Directory.Exists(dir))
                {
                    customDirExists = FileUtils.CreateDirectory(dir, true);
                }

                if (customDirExists)
                {
                    return dir;
                }

                // The fallback folder is returned whatever the outcome of its own creation
                // attempt.
                if (!Directory.Exists(IconFolder))
                {
                    bool b = FileUtils.CreateDirectory(IconFolder, true);
                }
                return IconFolder; 
            } 
        }

        /// <summary>
        /// The file name comes from the host application, and the folder is ApplicationFolder,
        /// which also updates OptionSource.
        /// </summary>
        public static string ApplicationDataFile { get { return FileUtils.Combine(ApplicationFolder, ApplicationHost.Application.ApplicationDataFile); } }

        public static string DefaultTemplateFolder 
        { 
            get 
            {
                // Three-level fallback: queue setting, then application settings, then the
                // built-in template folder under ApplicationFolder.
                string dir = AppConfig.ActionQueueSettings.DefaultTemplatePath;
                if (string.IsNullOrEmpty(dir))
                {
                    dir = AppSettings.Settings.DefaultTemplatePath;
                }
                if (string.IsNullOrEmpty(dir))
                {
                    dir = BuiltInTemplateFolder;
                }
                dir = StringUtils.EnsureTraillingSlash(Environment.ExpandEnvironmentVariables(dir));

                bool customDirExists = true;
                // Same create-or-fall-back logic as DefaultImageFolder, with BuiltInTemplateFolder
                // as the last resort.
                if (!Directory.Exists(dir))
                {
                    customDirExists = FileUtils.CreateDirectory(dir, true);
                }

                if (customDirExists)
                {
                    return dir;
                }

                if (!Directory.Exists(BuiltInTemplateFolder))
                {
                    bool b = FileUtils.CreateDirectory(BuiltInTemplateFolder, true);
                }
                return BuiltInTemplateFolder; 
            } 
        }

        /// <summary>
        /// Combines ExecutableDirectory with the host executable name, so it names a file rather
        /// than a folder. The log path getters use only its file-name part.
        /// </summary>
        public static string ExecutableDataFolder { get { return FileUtils.Combine(ExecutableDirectory, ApplicationHost.Application.ExecutableName); } }

        public static string AppTempFolder
        {
            get
            {
                // DocumentsFolderPath resolves to the user's Caches directory plus the bundle
                // identifier, so this temp folder lives there.
                string path = FileUtils.Combine(DocumentsFolderPath, StringTable.ReadString(69016));
                if (!Directory.Exists(path))
                {
                    // Directory.CreateDirectory throws on failure, so reading this property can
                    // throw. That happens inside the try of GetFileTypeNameOrCreate, but not for
                    // other callers.
                    DirectoryInfo directoryInfo = Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string UserDocumentsSubfolder { get { return FileUtils.Combine(AppPaths.ApplicationFolder, StringTable.ReadString(69037)); } }

        /// <summary>
        /// When true, UseLocalApplicationFolder reports true regardless of where the executable
        /// lives.
        /// </summary>
        public static bool ForceLocalApplicationFolder { get; set; }

        public static string RoamingDataFolder
        {
            get 
            {
                // The free edition gets back only the default settings file name, not a full path.
                if (Edition.IsFreeEdition)
                {
                    return ApplicationHost.Application.DefaultSettingsFileName;
                }

                // Every occurrence of the product name is replaced with the product name plus a
                // suffix, in both the folder name and the file name. For example, a product P with
                // suffix S turns a folder P into PS. String.Replace throws if the product name is
                // null or empty.
                string F2 = ApplicationHost.Application.ProductName;

                // Built under LocalApplicationData, despite the property's name.
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationHost.Application.ApplicationFolderName.Replace(F2, F2 + StringTable.ReadString(1729)), ApplicationHost.Application.DefaultSettingsFileName.Replace(F2, F2 + StringTable.ReadString(1729)));
            }
        }

        public static string SettingsBackupPath 
        { 
            get 
            { 
                // Swaps the settings file's extension, so the backup sits beside SettingsFilePath
                // and inherits its caching.
                return System.IO.Path.ChangeExtension(SettingsFilePath, StringTable.ReadString(69082)); 
            } 
        }

        public static bool UseLocalApplicationFolder
        {
            get
            {
                if(ForceLocalApplicationFolder)
                {
                    return true;
                }
                // A case-insensitive prefix test against ProgramFiles. Any directory whose path
                // begins with that text matches, including sibling folders with longer names, and
                // an empty SystemFolderPath matches everything.
                return ExecutableDirectory.StartsWith(SystemFolderPath, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public static string ApplicationFolderName
        {
            // Falls back to the host's folder name when unset or empty. LocalAppDataFolder and
            // RoamingAppDataFolder are built from it.
            get { return string.IsNullOrEmpty(applicationFolderName) ? ApplicationHost.Application.ApplicationFolderName : applicationFolderName; }
            set { applicationFolderName = value; }
        }
            
        private static string applicationFolderName;

        /// <summary>
        /// Per-user settings path under ApplicationData; the next line gives the
        /// LocalApplicationData counterpart.
        /// </summary>
        public static string RoamingSettingsPath { get { return FileUtils.Combine(RoamingAppDataFolder, SettingsFileName); } }
        public static string LocalSettingsPath { get { return FileUtils.Combine(LocalAppDataFolder, SettingsFileName); } }

        /// <summary>
        /// Same directory rule as ExecutableLogPath, but the executable name only has its extension
        /// changed, with a different extension.
        /// </summary>
        public static string ApplicationLogFilePath 
        { 
            get 
            {
                string logDir;
                if (!string.IsNullOrEmpty(AppConfig.ActionQueueSettings.ApplicationLogPath) && Directory.Exists(AppConfig.ActionQueueSettings.ApplicationLogPath))
                {
                    logDir = AppConfig.ActionQueueSettings.ApplicationLogPath;
                }
                else
                {
                    logDir = ApplicationFolder;
                }
                string name = Path.ChangeExtension(Path.GetFileName(ExecutableDataFolder), StringTable.ReadString(69091));
                return FileUtils.Combine(logDir, name);
            } 
        }

        /// <summary>
        /// Same as ApplicationLogFilePath except for the extension, which matches the one
        /// ExecutableLogPath uses before its suffix.
        /// </summary>
        public static string ApplicationLogFileDefault 
        { 
            get 
            {
                string logDir;
                if (!string.IsNullOrEmpty(AppConfig.ActionQueueSettings.ApplicationLogPath) && Directory.Exists(AppConfig.ActionQueueSettings.ApplicationLogPath))
                {
                    logDir = AppConfig.ActionQueueSettings.ApplicationLogPath;
                }
                else
                {
                    logDir = ApplicationFolder;
                }
                string name = Path.ChangeExtension(Path.GetFileName(ExecutableDataFolder), StringTable.ReadString(68977));
                return FileUtils.Combine(logDir, name);
            } 
        }

        public static string OfflineFolder
        {
            get
            {
                // With the flag set, the folder lives under ApplicationFolder and is keyed by
                // ConnectionHelper's data source, and it is null when there is none.
                if (AppConfig.ActionQueueSettings.UseCurrentDirectoryForOffline)
                {
                    return CurrentEntityFolder;
                }

                // Otherwise it lives under BaseFolder. A null source falls back to
                // AppSettings.CurrentDataSource and, failing that, gives an empty string.
                return GetDataSourceFolder(ConnectionHelper.CurrentDataSource);
            }
        }

        /// <summary>
        /// Fixed subfolder of ExecutableDirectory; existence is not checked.
        /// </summary>
        public static string LibrariesFolder { get { return FileUtils.Combine(ExecutableDirectory, StringTable.ReadString(69104)); } }

        /// <summary>
        /// Written only as a side effect of reading ApplicationFolder, so it reflects the most
        /// recent read and stays Unknown until the first one.
        /// </summary>
        public static OptionSourceEnum OptionSource { get; private set; }

        public static string SystemFolderPath
        {
            get
            {
                // ProgramFiles special folder; UseLocalApplicationFolder compares
                // ExecutableDirectory against it.
                return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
        }

        /// <summary>
        /// Settings file beside the executable, using the current SettingsFileName, without
        /// caching.
        /// </summary>
        public static string ExecutableSettingsPath { get { return FileUtils.Combine(ExecutableDirectory, SettingsFileName); } }

        private static bool IsTerminalServer
        {
            get
            {
                // True only when running under terminal services on a server system; either
                // condition alone is not enough.
                return SystemUtils.IsRunningInTerminalServices && SystemUtils.IsServer;
            }
        }

        private static string LocalAppDataFolder
        {
            get
            {
                // Local (non-roaming) application data folder plus ApplicationFolderName; it is
                // not created here.
                string appLocalFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                string path = FileUtils.Combine(appLocalFolder, ApplicationFolderName);
                return path;
            }
        }

        private static string IconFolder
        {
            // Not created by this getter. DefaultImageFolder creates it when it becomes the
            // fallback.
            get { return StringUtils.EnsureTraillingSlash(FileUtils.Combine(ApplicationFolder, StringTable.ReadString(69125))); }
        }

        private static string BuiltInTemplateFolder
        {
            // Not created here. DefaultTemplateFolder creates it when it becomes the fallback.
            get { return StringUtils.EnsureTraillingSlash(FileUtils.Combine(ApplicationFolder, StringTable.ReadString(69152))); }
        }

        private static string DataDirectoryFile
        {
            // Name of the override file that ApplicationFolder checks first.
            get { return FileUtils.Combine(ExecutableDirectory, StringTable.ReadString(69197)); }
        }

        private static string RoamingAppDataFolder
        {
            get
            {
                // Roaming ApplicationData folder plus ApplicationFolderName; it is not created
                // here.
                string appLocalFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string path = FileUtils.Combine(appLocalFolder, ApplicationFolderName);
                return path;
            }
        }

        /// <summary>
        /// Null means not yet looked up. An empty string means it was looked up and nothing usable
        /// was found, which stops repeat registry reads.
        /// </summary>
        private static string registryDataDirectory;

        private static string RegistryDataDirectory
        {
            get
            {
                if (registryDataDirectory == null)
                {
                    // Reads a named value under the host's key in HKEY_CURRENT_USER.
                    registryDataDirectory = RegistryUtils.GetStringValue(Microsoft.Win32.Registry.CurrentUser, ApplicationHost.Application.RegistryKeyPath, StringTable.ReadString(69222));

                    if (!string.IsNullOrEmpty(registryDataDirectory))
                    {
                        registryDataDirectory = VariableExpander.ExpandPath(registryDataDirectory);
                    }

                    // Also catches a null coming back from expansion, so the cache never stays
                    // null after the first lookup.
                    if (registryDataDirectory == null)
                    {
                        registryDataDirectory = string.Empty;
                    }

                    // The folder is created only during the first lookup; if it is deleted later
                    // it is not recreated here.
                    if (!string.IsNullOrEmpty(registryDataDirectory))
                    {
                        if (!Directory.Exists(registryDataDirectory))
                        {
                            bool b = FileUtils.CreateDirectory(registryDataDirectory, false);
                        }
                    }
                }
                return registryDataDirectory;
            }
        }

        /// <summary>
        /// Only existing directories are handed to Process.Start. File paths, empty input and
        /// missing folders do nothing, and any exception is logged rather than thrown.
        /// </summary>
        public static void OpenPath(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    if (Directory.Exists(path))
                    {
                        Process.Start(path);
                    }
                }
            }
            catch (Exception e1)
            {
                ConnectionLogHelper.LogError(e1, true);
            }
        }

        /// <summary>
        /// Both the install check and the alternate-path search are on.
        /// </summary>
        public static string ResolveFilePath(string applicationName, string fileName)
        {
            return ResolveFilePath(applicationName, fileName, true, true);
        }

        /// <summary>
        /// When checkInstalled is set and the application is not installed, the result is empty. If
        /// the install path cannot be found, the bare fileName comes back unchanged, so callers may
        /// receive a relative name.
        /// </summary>
        public static string ResolveFilePath(string applicationName, string fileName, bool checkInstalled, bool searchAlternatePaths)
        {
            if (checkInstalled)
            {
                if (!ApplicationLocator.IsInstalled(applicationName))
                {
                    return string.Empty;
                }
            }

            string result = ApplicationLocator.GetInstallationPath(applicationName, true, true, searchAlternatePaths);

            if (!string.IsNullOrEmpty(result))
            {
                return FileUtils.Combine(result, fileName);
            }

            return fileName;
        }

        /// <summary>
        /// Returns null for a null source. Otherwise it creates and returns ApplicationFolder plus
        /// the upper-cased ID with a trailing separator; for example, an ID whose text is ab12
        /// gives the folder AB12.
        /// </summary>
        public static string GetEntityFolder(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                return null;
            }

            string path = StringUtils.EnsureTraillingSlash(FileUtils.Combine(ApplicationFolder, dataSource.ID.ToString().ToUpper()));

            if (!Directory.Exists(path))
            {
                bool b = FileUtils.CreateDirectory(path, false);
            }

            return path;
        }

        /// <summary>
        /// Returns null when the data file is absent. Otherwise the whole file is copied into
        /// memory, rewound to position 0, and the file is closed before returning. The caller owns
        /// and must dispose the returned stream.
        /// </summary>
        public static Stream ReadSettingsStream()
        {
            if (!File.Exists(ApplicationDataFile))
            {
                return null;
            }

            // This constructor opens with read-write access, so a file the process may read but
            // not write makes the call throw. A file removed after the existence check also
            // throws.
            using (FileStream fs2 = new FileStream(ApplicationDataFile, FileMode.Open))
            {
                MemoryStream fs = new MemoryStream();
                StreamUtils.Copy(fs2, fs);
                fs.Position = 0;
                return fs;
            }
        }

        /// <summary>
        /// Quotes are removed first. Empty input, or input ending with the separator, is returned
        /// unchanged. Input with no separator gives an empty string, not the input.
        /// </summary>
        public static string RemoveExtension(string path)
        {
            path = StringUtils.RemoveQuotes(path);

            if (string.IsNullOrEmpty(path) || path.EndsWith(StringTable.ReadString(6228)))
            {
                return path;
            }

            // Ordinal search for the last separator. With separator S, the input aSbSc finds the
            // match at index 3 and returns aSb.
            int pos = path.LastIndexOf(StringTable.ReadString(6228), StringComparison.Ordinal);

            if (pos < 0)
            {
                return string.Empty;
            }

            return path.Substring(0, pos);
        }

        /// <summary>
        /// The return values differ: null for empty or invalid names or when no PATH entries are
        /// available, and an empty string when the file is not found in any entry.
        /// </summary>
        public static string FindInEnvironmentPath(string fileName)
        {
            fileName = StringUtils.RemoveQuotes(fileName);

            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            if(!FileUtils.IsFilePathValid(fileName))
            {
                return null;
            }

            // A name without an extension gets a default one appended before the search, so the
            // bare name itself is never looked for.
            if(FileUtils.GetExtension(fileName) == string.Empty)
            {
                fileName += StringTable.ReadString(2178);
            }

            string[] paths = Daldevel.Utils.SystemUtils.GetEnvironmentPaths;

            if (paths == null)
            {
                return null;
            }

            // Entries are tried in PATH order and the first existing file wins.
            foreach (string path in paths)
            {
                string filepath = FileUtils.Combine(path, fileName);

                if (File.Exists(filepath))
                {
                    return filepath;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for an empty name or a missing file.
        /// </summary>
        public static string ComputeFileMd5(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }


            if (!File.Exists(fileName))
            {
                return null;
            }

            // The hash is computed over the decoded text, not the raw bytes, so it depends on how
            // the text is read and decoded.
            string text = FileUtils.ReadAllText(fileName);

            return EncryptionUtils.CreateMD5Hash(text);
        }

        /// <summary>
        /// The mirror of RemoveExtension: empty input or input ending with the separator gives an
        /// empty string, and input without a separator gives the whole input.
        /// </summary>
        public static string GetFileExtension(string path)
        {
            path = StringUtils.RemoveQuotes(path);

            if (string.IsNullOrEmpty(path) || path.EndsWith(StringTable.ReadString(6228)))
            {
                return string.Empty;
            }

            int pos = path.LastIndexOf(StringTable.ReadString(6228), StringComparison.Ordinal);

            if (pos < 0)
            {
                return path;
            }

            // Takes everything after the last match and skips exactly one character. With
            // separator S, aSbSc gives c.
            return path.Substring(pos + 1, path.Length - pos - 1);
        }

        /// <summary>
        /// Queries the system's type name through a zero-byte placeholder file in AppTempFolder,
        /// named with a fixed prefix plus the extension exactly as given. The file is kept and
        /// reused on later calls. An empty extension queries the temp folder itself.
        /// </summary>
        public static string GetFileTypeNameOrCreate(string extension)
        {
            try
            {
                string path;
                if (!string.IsNullOrEmpty(extension))
                {
                    path = FileUtils.Combine(AppTempFolder, StringTable.ReadString(64206) + extension);
                    if (!File.Exists(path))
                    {
                        File.WriteAllText(path, string.Empty);
                    }
                }
                else
                {
                    path = AppTempFolder;
                }

                // Returns an empty string when no type name is known, and null when any step
                // throws, after logging the error.
                string val = FileUtils.GetFileTypeName(path);

                if (string.IsNullOrEmpty(val))
                {
                    return string.Empty;
                }

                return val;
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Any exception, including bad path syntax, returns the input unchanged instead of
        /// propagating.
        /// </summary>
        public static string GetFullPathSafe(string filePath)
        {
            try
            {
                return FileUtils.GetFullPath(filePath);
            }
            catch
            {
                return filePath;
            }
        }

        public static string GetLogFilePath(string fileName)
        {
            // Reading DefaultImageFolder may create that folder. The file itself is only named,
            // not created.
            string filepath = FileUtils.Combine(DefaultImageFolder, fileName);

            // The debug line is written only when that debug level is enabled in the queue
            // settings.
            if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(Daldevel.RemoteDesktopManager.DebugLevel.MusicFile))
            {
                ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(69243) + filepath, Daldevel.RemoteDesktopManager.DebugLevel.Info, false);
            }

            return filepath;
        }

        /// <summary>
        /// Lookup order: empty path or missing extension gives the default text, then the built-in
        /// table using the lowercased extension, then the default value of that extension's key in
        /// HKEY_CLASSES_ROOT, and finally the default text.
        /// </summary>
        public static string GetFileTypeDescription(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return StringTable.ReadString(69272);
            }

            string extension = FileUtils.GetExtension(filePath);

            if (string.IsNullOrEmpty(extension))
            {
                return StringTable.ReadString(69272);
            }

            extension = extension.ToLower();

            if (fileTypeDescriptions.ContainsKey(extension))
            {
                return fileTypeDescriptions[extension];
            }

            Microsoft.Win32.RegistryKey K2 = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension);

            if (K2 != null)
            {
                object O2 = K2.GetValue(StringTable.ReadString(69311));

                if (O2 != null)
                {
                    return O2.ToString();
                }
            }

            return StringTable.ReadString(69272);
        }

        /// <summary>
        /// Exact, case-sensitive comparison against the offline extension.
        /// </summary>
        private static bool IsOfflineFile(string file)
        {
            return FileUtils.GetExtension(file) == StringTable.ReadString(9323);
        }

        /// <summary>
        /// Lists only the top level of OfflineFolder. A null, empty or missing folder gives an
        /// empty array.
        /// </summary>
        public static string[] GetOfflineFiles()
        {
            string path = OfflineFolder;

            if (!Directory.Exists(path))
            {
                return ArrayUtils.Empty;
            }

            return Directory.GetFiles(path).Where(IsOfflineFile).ToArray();
        }

        public static string GetEntityFilePath(DataSource2 dataSource, string extension = null)
        {
            // A null argument falls back to ConnectionHelper's current data source. If that is
            // null too, reading item.ID throws.
            DataSource2 item = dataSource ?? ConnectionHelper.CurrentDataSource;

            // The default folder is BaseFolder plus the ID as is, while GetEntityFolder
            // upper-cases it. The flag below switches to that folder under ApplicationFolder.
            string path = Path.Combine(BaseFolder, item.ID.ToString());
            if (AppConfig.ActionQueueSettings.UseCurrentDirectoryForOffline)
            {
                path = GetEntityFolder(item);
            }

            if (!Directory.Exists(path))
            {
                bool b = FileUtils.CreateDirectory(path, false);
            }

            // The file name is fixed. A given extension replaces the file's extension rather than
            // being appended.
            string file = FileUtils.Combine(path, StringTable.ReadString(69336));

            if (string.IsNullOrEmpty(extension))
            {
                return file;
            }

            return Path.ChangeExtension(file, extension);
        }

        public static string GetEntityDataFolder(DataSource2 dataSource)
        {
            // A folder under OfflineFolder named by the ID plus a suffix. It is not created, and a
            // null data source throws.
            return FileUtils.Combine(OfflineFolder, dataSource.ID + StringTable.ReadString(69357));
        }

        public static bool IsXmlFile(string filePath)
        {
            // Lowercases and then compares with the literal extension, so any case matches. A null
            // path throws.
            return FileUtils.GetExtension(filePath.ToLower()) == ".mtsc";
        }

        public static bool IsTemplateFile(string filePath)
        {
            var ext = FileUtils.GetExtension(filePath.ToLower());

            if (ext == ".mstsc")
            {
                // For this extension the whole file is read. Content that is not XML counts as a
                // template.
                string contents = FileUtils.ReadAllText(filePath);

                if (!Serializer.IsXml(contents))
                {
                    return true;
                }

                // XML content counts only if it contains the marker text. The check is
                // case-sensitive.
                return contents.Contains("screen mode id");
            }

            // For other files the extension alone decides.
            return ext == ".rdp";
        }

        public static bool IsDocumentFile(string filePath)
        {
            // Case-insensitive match on the literal extension; a null path throws.
            return FileUtils.GetExtension(filePath.ToLower()) == ".rdg";
        }

        public static bool IsImageFile(string filePath)
        {
            // Case-insensitive match on the literal extension; a null path throws.
            return FileUtils.GetExtension(filePath.ToLower()) == ".ica";
        }

        public static void DeleteFilesAtStartup()
        {
            // The guard reads the array form of the setting, while the loop walks the list form.
            if (ArrayUtils.IsNullOrEmpty(AppConfig.LocalSettings.FilesToDeleteAtNextStartUpArray))
            {
                return;
            }

            // The first exception stops the loop, so later files are skipped for this run.
            try
            {
                foreach (string file in AppConfig.LocalSettings.FilesToDeleteAtNextStartUp)
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
            }
            finally
            {
                // Runs even after an error, so the list is emptied and saved and skipped files are
                // not retried at the next startup.
                AppConfig.LocalSettings.FilesToDeleteAtNextStartUp.Clear();
                AppConfig.SaveLocalSettings(false);
            }
        }

        public static string SanitizeFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            // Colons and backslashes become hyphens before the remaining illegal characters are
            // handled. For example, a:b\c becomes a-b-c, while forward slashes are left to
            // TrimIllegalChars.
            string tempResult = fileName.Replace(':', '-');
            tempResult = tempResult.Replace('\\', '-');

            return FileUtils.TrimIllegalChars(tempResult, StringTable.ReadString(25567));
        }

        public static bool CheckApplicationExists(string applicationName, string executablePath)
        {
            // A missing executable shows a modal error naming the application and returns false,
            // so call this only where UI is allowed.
            if (!File.Exists(executablePath))
            {
                AppServices.Dialogs.ShowError(string.Format(ErrorMessages.UnableToFindTheXApplicationMakeSureItSInstalled, applicationName));
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Uses AppSettings.CurrentDataSource when the argument is null, and returns an empty
        /// string when both are null. Otherwise it creates and returns BaseFolder plus the
        /// upper-cased ID with a trailing separator.
        /// </summary>
        private static string GetDataSourceFolder(DataSource2 dataSource)
        {
            if (dataSource == null)
            {
                dataSource = AppSettings.CurrentDataSource;
            }

            if (dataSource == null)
            {
                return String.Empty;
            }

            string path = StringUtils.EnsureTraillingSlash(Path.Combine(BaseFolder, dataSource.ID.ToString().ToUpper()));

            if (!Directory.Exists(path))
            {
                bool b = FileUtils.CreateDirectory(path, false);
            }

            return path;
        }

        #region OS X
        /// <summary>
        /// GetExecutingAssembly is the assembly that contains this code, so the directory is where
        /// that assembly lives. The value is cached after the first read.
        /// </summary>
        public static string ExecutableDirectory
        {
            get
            {
                if (!string.IsNullOrEmpty(executableDirectory))
                {
                    return executableDirectory;
                }

                executableDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return executableDirectory;
            }
        }

        private static string userDataRoot;

        /// <summary>
        /// The user's Application Support folder plus the bundle identifier, created if missing and
        /// cached afterwards. BaseFolder and DefaultRoot return it, so the default data root and
        /// the per-source folders share it.
        /// </summary>
        public static string UserDataRoot
        {
            get
            {
                if (!string.IsNullOrEmpty(userDataRoot))
                {
                    return userDataRoot;
                }

                userDataRoot = GetSearchPathDirectory(NSSearchPathDirectory.ApplicationSupportDirectory);

                return userDataRoot;
            }
        }

        private static string libraryRoot;

        /// <summary>
        /// The same Application Support folder without the bundle identifier, so it is shared
        /// rather than app-specific, and cached after the first read.
        /// </summary>
        public static string LibraryRoot
        {
            get
            {
                if (!string.IsNullOrEmpty(libraryRoot))
                {
                    return libraryRoot;
                }

                libraryRoot = GetSearchPathDirectory(NSSearchPathDirectory.ApplicationSupportDirectory, false);

                return libraryRoot;
            }
        }

        public static string DefaultRoot
        {
            get { return UserDataRoot; }
        }

        public static string BaseFolder
        {
            get { return UserDataRoot; }
        }

        public static string BundleResourcePath
        {
            get { return NSBundle.MainBundle.ResourcePath; }
        }

        /// <summary>
        /// Despite its name, this is the user's Caches directory plus the bundle identifier. It is
        /// recomputed, and recreated if missing, on each read.
        /// </summary>
        public static string DocumentsFolderPath
        {
            get
            {
                return GetSearchPathDirectory(NSSearchPathDirectory.CachesDirectory);
            }
        }

        #endregion

        /// <summary>
        /// Only an access-denied error is caught and turned into a warning dialog. Other IO errors
        /// propagate, and the caller is not told that the write failed.
        /// </summary>
        public static void WriteFileText(string filePath, string contents)
        {
            try
            {
                File.WriteAllText(filePath, contents);
            }
            catch (UnauthorizedAccessException)
            {
                bool b = AppServices.Dialogs.ShowWarning(ErrorMessages.AccessDenied, false);
            }
        }

        /// <summary>
        /// Same as the two-argument overload, but with an explicit encoding.
        /// </summary>
        public static void WriteFileText(string path, string contents, System.Text.Encoding encoding)
        {
            try
            {
                File.WriteAllText(path, contents, encoding);
            }
            catch (UnauthorizedAccessException)
            {
                bool b = AppServices.Dialogs.ShowWarning(ErrorMessages.AccessDenied, false);
            }
        }

        private static string GetSearchPathDirectory(NSSearchPathDirectory directory, bool appendBundleIdentifier = true)
        {
            // Searches the user domain with tilde expansion. If the list comes back empty,
            // indexing it throws.
            var directories = NSSearchPath.GetDirectories(directory, NSSearchPathDomain.User, true);
            string path = directories[0];

            if (appendBundleIdentifier)
            {
                path = FileUtils.Combine(path, NSBundle.MainBundle.BundleIdentifier);
            }

            // The directory is created if missing, and Directory.CreateDirectory throws on
            // failure, which surfaces through UserDataRoot, LibraryRoot and DocumentsFolderPath.
            if (!Directory.Exists(path))
            {
                System.IO.DirectoryInfo what = Directory.CreateDirectory(path);
            }

            return path;
        }
    }
}
