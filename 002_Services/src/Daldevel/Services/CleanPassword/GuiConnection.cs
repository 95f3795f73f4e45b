/*
 * Keeps two lists of connection templates: local ones held in the application settings and shared
 * ones held in a static list that is also written to the current data source. It also reads and
 * writes per-type template files and two default credential files on disk. OpenConnection and its
 * typed overloads turn a type id and an optional template name into a file path. They deserialize
 * the first connection from that file, or build a new connection from the first matching type
 * descriptor when no file exists. The edit methods load a connection, show the connection editor,
 * and write back to the same path only when the dialog reports an edit. Selection and cloning look
 * up templates by ID, local list first, then reset source ids and parent links on the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public static partial class TemplateManager
    {
        #region Private Fields

        /// <summary>
        /// The readonly reference never changes, so any caller holding the list from
        /// SharedTemplates sees every later add and remove made here.
        /// </summary>
        private static readonly SortableList<Connection> sharedTemplates = new SortableList<Connection>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the list held by the settings object; AddLocalTemplate and RemoveLocalTemplate
        /// change that same list and then call AppConfig.SaveSettings.
        /// </summary>
        public static SortableList<Connection> LocalTemplates
        {
            get
            {
                return AppConfig.ActionQueueSettings.Templates;
            }
        }

        public static SortableList<Connection> SharedTemplates
        {
            get
            {
                return sharedTemplates;
            }
        }

        /// <summary>
        /// Builds a new list on each call, so changes to the result do not touch either source
        /// list. The sort is ordinal on TemplateName, so uppercase names come before lowercase
        /// ones, e.g. "Zeta" before "alpha".
        /// </summary>
        public static SortableList<Connection> AllTemplates
        {
            get
            {
                SortableList<Connection> Result = new SortableList<Connection>();

                Result.AddRange(SharedTemplates);
                Result.AddRange(LocalTemplates);

                Result.Sort(CompareByTemplateName);

                return Result;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null connection returns without adding anything. Otherwise settings are saved twice
        /// per call, once inside RemoveLocalTemplate and once after the add.
        /// </summary>
        public static void AddLocalTemplate(Connection connection)
        {
            // Removing first keeps the same instance from appearing twice when it is added again.
            RemoveLocalTemplate(connection);

            if (connection == null)
            {
                return;
            }

            // The flags are set before the add, so the stored entry is marked local and not
            // shared.
            connection.SharedTemplate = false;
            connection.LocalTemplate = true;

            AppConfig.ActionQueueSettings.Templates.Add(connection);

            AppConfig.SaveSettings(false);
        }

        /// <summary>
        /// Replaces any shared entry whose ID text matches, ignoring case, with the given instance.
        /// Pass false for saveToDataSource to change only the in-memory list.
        /// </summary>
        public static void AddSharedTemplate(Connection connection, bool saveToDataSource = true)
        {
            if (connection == null)
            {
                return;
            }

            // The flags are set before the save, so the record written to the data source already
            // carries SharedTemplate true.
            connection.SharedTemplate = true;
            connection.LocalTemplate = false;

            Connection local = FindSharedTemplate(connection.ID.ToString());

            if (local != null)
            {
                bool resultLocal = SharedTemplates.Remove(local);
            }

            if (saveToDataSource)
            {
                // The save runs after the old entry is removed and before the new one is added, so
                // an exception here leaves neither entry in the list.
                ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, connection, true);
            }

            SharedTemplates.Add(connection);
        }

        /// <summary>
        /// Name and ID are copied every time. Every other group depends on its flag, and VPN and
        /// image are off by default. A null target or source makes this a no-op.
        /// </summary>
        public static void CopyConnectionSettings(Connection target, Connection source, bool copyHost = true, bool copyCredentials = true, bool copyDescription = true, bool copyGroup = true, bool copyVpn = false, bool copyMetaInformation = true, bool copyImage = false)
        {
            if (target == null || source == null)
            {
                return;
            }

            target.Name = source.Name;

            if (copyHost)
            {
                target.Host = source.Host;
            }

            if (copyCredentials)
            {
                target.HostUserName = source.HostUserName;
                target.HostDomain = source.HostDomain;
                target.HostPassword = source.HostPassword;
                // The target keeps its own credential connection link when the source has none.
                if (!String.IsNullOrEmpty(source.CredentialConnectionID))
                {
                    target.CredentialConnectionID = source.CredentialConnectionID;
                }
            }

            if (copyDescription)
            {
                target.Description = source.Description;
                target.DescriptionRtf = source.DescriptionRtf;
                target.DescriptionUrl = source.DescriptionUrl;
            }

            if (copyGroup)
            {
                // An existing group on the target wins. For example, target "Servers" with source
                // "Lab" stays "Servers", while an empty target group becomes "Lab".
                if (String.IsNullOrEmpty(target.Group))
                {
                    target.Group = source.Group;
                }
            }

            if (copyVpn)
            {
                // When the source has no VPN, the target's VPN settings stay as they were.
                if (source.VPN != null)
                {
                    target.VPN = source.VPN.Copy();
                }
            }

            if (copyMetaInformation)
            {
                // Each custom field slot is copied as a whole (value, title, hidden flag), and
                // only when the source value is non-empty. For example, an empty source field 2
                // leaves the target's field 2 value and title in place.
                if (!String.IsNullOrEmpty(source.MetaInformation.CustomField1Value))
                {
                    target.MetaInformation.CustomField1Value = source.MetaInformation.CustomField1Value;
                    target.MetaInformation.CustomField1Title = source.MetaInformation.CustomField1Title;
                    target.MetaInformation.CustomField1Hidden = source.MetaInformation.CustomField1Hidden;
                }

                if (!String.IsNullOrEmpty(source.MetaInformation.CustomField2Value))
                {
                    target.MetaInformation.CustomField2Value = source.MetaInformation.CustomField2Value;
                    target.MetaInformation.CustomField2Title = source.MetaInformation.CustomField2Title;
                    target.MetaInformation.CustomField2Hidden = source.MetaInformation.CustomField2Hidden;
                }

                if (!String.IsNullOrEmpty(source.MetaInformation.CustomField3Value))
                {
                    target.MetaInformation.CustomField3Value = source.MetaInformation.CustomField3Value;
                    target.MetaInformation.CustomField3Title = source.MetaInformation.CustomField3Title;
                    target.MetaInformation.CustomField3Hidden = source.MetaInformation.CustomField3Hidden;
                }

                if (!String.IsNullOrEmpty(source.MetaInformation.CustomField4Value))
                {
                    target.MetaInformation.CustomField4Value = source.MetaInformation.CustomField4Value;
                    target.MetaInformation.CustomField4Title = source.MetaInformation.CustomField4Title;
                    target.MetaInformation.CustomField4Hidden = source.MetaInformation.CustomField4Hidden;
                }

                if (!String.IsNullOrEmpty(source.MetaInformation.CustomField5Value))
                {
                    target.MetaInformation.CustomField5Value = source.MetaInformation.CustomField5Value;
                    target.MetaInformation.CustomField5Title = source.MetaInformation.CustomField5Title;
                    target.MetaInformation.CustomField5Hidden = source.MetaInformation.CustomField5Hidden;
                }

                // Unlike the custom fields, these hardware and site values are copied even when
                // empty, so they can blank out the target's values.
                target.MetaInformation.SerialNumber = source.MetaInformation.SerialNumber;
                target.MetaInformation.ServiceTag = source.MetaInformation.ServiceTag;
                target.MetaInformation.Site = source.MetaInformation.Site;
                target.MetaInformation.SupportServiceLevel = source.MetaInformation.SupportServiceLevel;

                target.MetaInformation.Architecture = source.MetaInformation.Architecture;
                target.MetaInformation.Cpu = source.MetaInformation.Cpu;
                target.MetaInformation.Memory = source.MetaInformation.Memory;
            }

            if (copyImage)
            {
                target.Image = source.Image;
            }

            // The ID is assigned unconditionally, so the target takes on the source's identity.
            target.ID = source.ID;
        }

        /// <summary>
        /// A null template name selects the type's unnamed template file.
        /// </summary>
        public static Connection OpenConnection(string typeId, bool existingOnly, string groupName, bool isEditMode = false)
        {
            return OpenConnection(typeId, null, existingOnly, groupName, isEditMode);
        }

        /// <summary>
        /// In edit mode a loaded result has its TemplateName cleared and is passed to
        /// Connection.SetParent. Outside edit mode it is returned as loaded, which EditTemplate
        /// relies on to keep the template name.
        /// </summary>
        public static Connection OpenConnection(string typeId, string templateName, bool existingOnly, string groupName, bool isEditMode = false)
        {
            Connection result = LoadTemplate(typeId, templateName, existingOnly, groupName);

            if (isEditMode)
            {
                if (result != null)
                {
                    result.TemplateName = String.Empty;
                    Connection.SetParent(result);
                }
            }

            return result;
        }

        /// <summary>
        /// These typed overloads turn the type and sub type into a type id string with that type
        /// family's label helper. They use the unnamed template and always open in edit mode.
        /// </summary>
        public static Connection OpenConnection(ConnectionType connectionType, string subType, bool existingOnly, string groupName)
        {
            return OpenConnection(ConnectionLabels.GetConnectionTypeLabel(connectionType, subType), existingOnly, groupName, true);
        }

        public static Connection OpenConnection(GroupConnectionType connectionType, string subType, bool existingOnly, string groupName)
        {
            return OpenConnection(ConnectionTree.GetConnectionTypeLabel(connectionType, subType), existingOnly, groupName, true);
        }

        public static Connection OpenConnection(DataEntryConnectionType connectionType, string subType, bool existingOnly, string groupName)
        {
            return OpenConnection(ConnectionRegistry.GetConnectionTypeLabel(connectionType, subType), existingOnly, groupName, true);
        }

        public static Connection OpenConnection(CredentialResolverConnectionType connectionType, string subType, bool existingOnly, string groupName)
        {
            return OpenConnection(CredentialResolver.GetConnectionTypeLabel(connectionType, subType), existingOnly, groupName, true);
        }

        public static Connection OpenConnection(DocumentConnectionType connectionType, string subType, bool existingOnly, string groupName)
        {
            // Document types build their id with BuildHandlerKey rather than a label lookup.
            return OpenConnection(DocumentHandlers.BuildHandlerKey(connectionType, subType), existingOnly, groupName, true);
        }

        /// <summary>
        /// Returns null for an unknown id. Otherwise it clones the template found first in the
        /// local list and then the shared list, and InitializeTemplateCopy gives the clone a new
        /// ID.
        /// </summary>
        public static Connection CloneConnectionTemplate(string templateId)
        {
            Connection local = FindTemplate(templateId);

            if (local == null)
            {
                return null;
            }

            Connection result = local.Clone(null);

            InitializeTemplateCopy(result);

            return result;
        }

        /// <summary>
        /// With no file, existingOnly true returns null and false returns a new credential
        /// connection with the default name. A file that deserializes to null or an empty array
        /// returns null even when existingOnly is false.
        /// </summary>
        public static Connection LoadDefaultTemplate(bool existingOnly = false)
        {
            string path = GetDefaultTemplatePath();

            if (!File.Exists(path))
            {
                if (existingOnly)
                {
                    return null;
                }
                else
                {
                    Connection result = ConnectionHelper.CreateConnection(ConnectionType.Credential, false);
                    result.Name = CountryCodes.CredentialSourceMode_MyDefault;
                    return result;
                }
            }

            Connection[] connectionArray = Serializer.Deserialize(path, typeof(Connection[])) as Connection[];

            if (connectionArray == null)
            {
                return null;
            }

            if (connectionArray.Length == 0x00000000)
            {
                return null;
            }

            // The name is overwritten on every load, so whatever name was saved in the file is
            // replaced.
            connectionArray[0x00000000].Name = CountryCodes.CredentialSourceMode_MyDefault;

            return connectionArray[0x00000000];
        }

        /// <summary>
        /// Follows the same missing, empty and existing file rules as LoadDefaultTemplate, but with
        /// its own path and name.
        /// </summary>
        public static Connection LoadDefaultPrivateKeyTemplate(bool existingOnly = false)
        {
            string path = GetDefaultPrivateKeyTemplatePath();

            if (!File.Exists(path))
            {
                if (existingOnly)
                {
                    return null;
                }
                else
                {
                    Connection result = ConnectionHelper.CreateConnection(ConnectionType.Credential, false);
                    result.Name = CountryCodes.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;
                    return result;
                }
            }

            Connection[] connectionArray = Serializer.Deserialize(path, typeof(Connection[])) as Connection[];

            if (connectionArray == null)
            {
                return null;
            }

            if (connectionArray.Length == 0x00000000)
            {
                return null;
            }

            connectionArray[0x00000000].Name = CountryCodes.CreateMyDefaultPrivateKey_MyDefaultPrivateKey;

            return connectionArray[0x00000000];
        }

        /// <summary>
        /// Opens with existingOnly false, so a missing file yields a fresh connection built from
        /// the type descriptor, and a confirmed edit then creates the file. Returns true only when
        /// the dialog returns a result with Edited set.
        /// </summary>
        public static bool EditTemplate(string typeId, string templateName)
        {
            Connection local = OpenConnection(typeId, templateName, false, String.Empty, false);

            // The dialog edits the object returned by Copy(false, true), and that object is what
            // gets saved.
            local = local.Copy(false, true);

            ConnectionEditRequest connectionInfoDialog = new ConnectionEditRequest();
            connectionInfoDialog.Connection = local;
            connectionInfoDialog.IsNew = false;
            connectionInfoDialog.ShowSidebar = true;
            connectionInfoDialog.ConnectionEditMode = ConnectionEditMode.EditWindow;

            ConnectionEditResult result = AppServices.Dialogs.ShowConnectionEditor(connectionInfoDialog) as ConnectionEditResult;

            if (result == null)
            {
                return false;
            }

            if (!result.Edited)
            {
                return false;
            }

            // Writes to the path built from the same typeId and templateName that were used to
            // load.
            SaveTemplate(typeId, templateName, local);

            return true;
        }

        /// <summary>
        /// Returns false without saving when the type prompt or the editor is cancelled, or when
        /// the editor returns no result.
        /// </summary>
        public static bool EditDefaultTemplate()
        {
            Connection local = LoadDefaultTemplate();

            // The type prompt appears only when the credential type is None and the user name is
            // empty. A default that already has a user name goes straight to the editor.
            if (local.Credentials.CredentialType == CredentialResolverConnectionType.None)
            {
                if (String.IsNullOrEmpty(local.Credentials.UserName))
                {
                    CredentialPromptResult result = AppServices.Dialogs.SelectCredentialType();

                    if (result.Canceled)
                    {
                        return false;
                    }

                    local.Credentials.CredentialType = result.CredentialType;
                    local.Credentials.ConnectionSubType = result.ConnectionSubType;
                }
            }

            ConnectionEditRequest connectionInfoDialog = new ConnectionEditRequest();
            connectionInfoDialog.Connection = local;
            connectionInfoDialog.IsNew = false;
            connectionInfoDialog.ShowSidebar = true;
            connectionInfoDialog.ConnectionEditMode = ConnectionEditMode.EditWindow;
            connectionInfoDialog.ShowGeneralTab = false;
            connectionInfoDialog.CanChangeType = true;

            ConnectionEditResult result2 = AppServices.Dialogs.ShowConnectionEditor(connectionInfoDialog) as ConnectionEditResult;

            if (result2 == null)
            {
                return false;
            }

            if (!result2.Edited)
            {
                return false;
            }

            SaveDefaultTemplate(local);

            return true;
        }

        /// <summary>
        /// The type is forced to SshKey before every edit, and the editor is told not to allow a
        /// type change.
        /// </summary>
        public static bool EditDefaultPrivateKeyTemplate()
        {
            Connection local = LoadDefaultPrivateKeyTemplate();

            local.Credentials.CredentialType = CredentialResolverConnectionType.SshKey;

            ConnectionEditRequest connectionInfoDialog = new ConnectionEditRequest();
            connectionInfoDialog.Connection = local;
            connectionInfoDialog.IsNew = false;
            connectionInfoDialog.ShowSidebar = true;
            connectionInfoDialog.ConnectionEditMode = ConnectionEditMode.EditWindow;
            connectionInfoDialog.ShowGeneralTab = false;
            connectionInfoDialog.CanChangeType = false;
            connectionInfoDialog.IsMyDefaultPrivateKeyMode = true;

            ConnectionEditResult result = AppServices.Dialogs.ShowConnectionEditor(connectionInfoDialog) as ConnectionEditResult;

            if (result == null)
            {
                return false;
            }

            if (!result.Edited)
            {
                return false;
            }

            SaveDefaultPrivateKeyTemplate(local);

            return true;
        }

        /// <summary>
        /// Matches by uppercasing both the stored ID text and the argument, so case does not
        /// matter. Guid.ToString gives the hyphenated form, so an id in braces or without hyphens
        /// does not match. The first match is returned.
        /// </summary>
        public static Connection FindLocalTemplate(string templateId)
        {
            return LocalTemplates.FirstOrDefault(conn => conn.ID.ToString().ToUpper() == templateId.ToUpper());
        }

        public static Connection FindSharedTemplate(string templateId)
        {
            return SharedTemplates.FirstOrDefault(conn => conn.ID.ToString().ToUpper() == templateId.ToUpper());
        }

        /// <summary>
        /// When the same ID is in both lists, the local template is returned.
        /// </summary>
        public static Connection FindTemplate(string templateId)
        {
            Connection result = FindLocalTemplate(templateId);

            if (result == null)
            {
                result = FindSharedTemplate(templateId);
            }

            return result;
        }

        /// <summary>
        /// Falls back from TemplateName to Name to the resource default name. Empty strings count
        /// as missing, and a null connection gives an empty string.
        /// </summary>
        public static string GetTemplateDisplayName(Connection connection)
        {
            if (connection == null)
            {
                return String.Empty;
            }

            String name = connection.TemplateName;

            if (!String.IsNullOrEmpty(name))
            {
                return name;
            }

            if (!String.IsNullOrEmpty(connection.Name))
            {
                return connection.Name;
            }

            return CountryCodes.DefaultTemplateName;
        }

        /// <summary>
        /// Uses the same path rule as loading and saving, so a null and an empty template name
        /// check the same file.
        /// </summary>
        public static bool TemplateFileExists(string typeId, string templateName)
        {
            string xmlFile = GetTemplatePath(typeId, templateName);

            return File.Exists(xmlFile);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Linear scan that reads TypeID through SubTypeContactHandler and compares it exactly,
        /// case-sensitive. It returns the first match or null. The next three finders work the same
        /// way over other descriptor lists.
        /// </summary>
        private static ConnectionTypeInfo FindConnectionTypeInfo(string typeId)
        {
            foreach (ConnectionTypeInfo data in ConnectionLabels.ConnectionTypeDescriptors)
            {
                if ((data as SubTypeContactHandler).TypeID == typeId)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the credential descriptors.
        /// </summary>
        private static CredentialTypeInfo FindCredentialTypeInfo(string typeId)
        {
            foreach (CredentialTypeInfo data in CredentialResolver.ConnectionTypeDescriptors)
            {
                if ((data as SubTypeContactHandler).TypeID == typeId)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the document handlers.
        /// </summary>
        private static DocumentTypeInfo FindDocumentTypeInfo(string typeId)
        {
            foreach (DocumentTypeInfo data in DocumentHandlers.Handlers)
            {
                if ((data as SubTypeContactHandler).TypeID == typeId)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the group descriptors.
        /// </summary>
        private static GroupTypeInfo FindGroupTypeInfo(string typeId)
        {
            foreach (GroupTypeInfo data in ConnectionTree.ConnectionTypeDescriptors)
            {
                if ((data as SubTypeContactHandler).TypeID == typeId)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// A non-empty template name is prefixed with a separator string from the string table. The
        /// file name is typeId plus that prefixed name plus an ending string, placed in the default
        /// template folder. For typeId "X", a null name gives "X" plus the ending, and the name
        /// "Web" gives "X", the separator, "Web", then the ending.
        /// </summary>
        private static string GetTemplatePath(string typeId, string templateName)
        {
            if (!String.IsNullOrEmpty(templateName))
            {
                templateName = StringTable.ReadString(25567) + templateName;
            }

            return Path.Combine(AppPaths.DefaultTemplateFolder, typeId + templateName + StringTable.ReadString(43132));
        }

        /// <summary>
        /// The default files sit in the base folder, not in the template folder used by
        /// GetTemplatePath.
        /// </summary>
        private static string GetDefaultTemplatePath()
        {
            return Path.Combine(AppPaths.BaseFolder, StringTable.ReadString(43141));
        }

        private static string GetDefaultPrivateKeyTemplatePath()
        {
            return Path.Combine(AppPaths.BaseFolder, StringTable.ReadString(43172));
        }

        /// <summary>
        /// Wraps the connection in a one-element array to match the Connection[] that the load
        /// methods deserialize before reading element 0. All three save methods pass the same
        /// options.
        /// </summary>
        private static void SaveTemplate(string typeId, string templateName, Connection connection)
        {
            Connection[] result = new Connection[1] { connection };
            ConnectionOperations.SaveToFile(GetTemplatePath(typeId, templateName), result, true, true, false, null, false);
        }

        private static void SaveDefaultTemplate(Connection connection)
        {
            Connection[] result = new Connection[1] { connection };
            ConnectionOperations.SaveToFile(GetDefaultTemplatePath(), result, true, true, false, null, false);
        }

        private static void SaveDefaultPrivateKeyTemplate(Connection connection)
        {
            Connection[] result = new Connection[1] { connection };
            ConnectionOperations.SaveToFile(GetDefaultPrivateKeyTemplatePath(), result, true, true, false, null, false);
        }

        /// <summary>
        /// Remove the connection from the local template list
        /// </summary>
        public static void RemoveLocalTemplate(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            // Settings are saved even when the connection was not in the list.
            bool result = AppConfig.ActionQueueSettings.Templates.Remove(connection);

            AppConfig.SaveSettings(false);
        }

        /// <summary>
        /// Remove the connection from the shared template list
        /// </summary>
        public static void UnshareTemplate(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            // The copy is taken before the removal. The original instance is handed to
            // OfflineManager, while the copy is what SaveConnection writes with an automatic
            // destination.
            Connection result = connection.Copy(true, false);
            bool resultRemove = SharedTemplates.Remove(connection);

            OfflineManager.AddOfflineConnection(ConnectionHelper.CurrentDataSource, connection);

            bool retult = ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, result, ConnectionDataSourceDestination.Automatic);
        }

        /// <summary>
        /// Deletes only the type's unnamed template file and leaves named templates in place. A
        /// missing file is a no-op.
        /// </summary>
        public static void DeleteTemplateFile(string typeId)
        {
            string path = GetTemplatePath(typeId, null);

            if (!File.Exists(path))
            {
                return;
            }

            File.Delete(path);
        }

        /// <summary>
        /// A null template array lets the dialog show its full list.
        /// </summary>
        public static Connection SelectTemplate()
        {
            return SelectTemplate(false, null);
        }

        /// <summary>
        /// Ids that match no template are dropped. If none match, an empty array, not null, is
        /// passed to the dialog. Matches are sorted by TemplateName with the ordinal comparer.
        /// </summary>
        public static Connection SelectTemplate(Guid[] templateIds)
        {
            if (templateIds == null || templateIds.Length == 0)
            {
                return SelectTemplate(false, null);
            }

            SortableList<Connection> tmpList = new SortableList<Connection>();

            foreach (Guid guid in templateIds)
            {
                Connection connection = FindTemplate(guid.ToString());

                if (connection != null)
                {
                    tmpList.Add(connection);
                }
            }

            tmpList.Sort(CompareSelectionByTemplateName);

            return SelectTemplate(false, tmpList.ToArray());
        }

        /// <summary>
        /// Cancel gives null. OK gives a clone of the chosen template with source ids updated. Any
        /// other result gives a new configured RDP connection created with the second argument
        /// true. Unlike CloneConnectionTemplate, this path keeps the clone's ID and security group
        /// fields.
        /// </summary>
        public static Connection SelectTemplate(bool keepParent, Connection[] templates)
        {
            TemplateSelectionResult result = AppServices.Dialogs.ShowTemplateList(templates, true, false);

            switch (result.Result)
            {
                case DialogResult.Cancel:
                {
                    return null;
                }
                case DialogResult.OK:
                {
                    // keepParent true turns off the SetParent calls in UpdateTemplateSourceIds.
                    Connection local = FindTemplate(result.TemplateId).Clone(null);
                    TemplateManager.UpdateTemplateSourceIds(local, !keepParent);
                    return local;
                }
                default:
                {
                    return ConnectionHelper.CreateConnection(ConnectionType.RDPConfigured, true);
                }
            }
        }

        /// <summary>
        /// Opens the list in multi-select mode and returns null for any result other than OK.
        /// </summary>
        public static Guid[] PickTemplateIds()
        {
            TemplateSelectionResult result = AppServices.Dialogs.ShowTemplateList(null, false, true);

            if (result.Result == DialogResult.OK)
            {
                return result.TemplateIds;
            }

            return null;
        }

        /// <summary>
        /// Records each connection's own ID as its TemplateSourceID, for the connection and its
        /// direct children only; deeper descendants are not visited. Callers must run this before
        /// the ID is replaced, so the recorded value is the template's ID.
        /// </summary>
        public static void UpdateTemplateSourceIds(Connection connection, bool setParent)
        {
            connection.TemplateSourceID = connection.ID.ToString();
            if (setParent)
            {
                Connection.SetParent(connection);
            }

            foreach (Connection child in connection.Children)
            {
                child.TemplateSourceID = child.ID.ToString();

                if (setParent)
                {
                    Connection.SetParent(child);
                }
            }
        }

        /// <summary>
        /// Order matters: source ids are recorded from the template's ID first, and only then is a
        /// new Guid assigned. For example, a template with ID A ends with TemplateSourceID set to
        /// A's text and a new ID B. Children keep their IDs.
        /// </summary>
        public static void InitializeTemplateCopy(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            TemplateManager.UpdateTemplateSourceIds(connection, true);

            if (!String.IsNullOrEmpty(connection.TemplateSecurityGroup))
            {
                // The stored group name is resolved to an id through SecurityContext and then
                // cleared, so a second call does not resolve it again.
                connection.SecurityGroup = SecurityContext.GetUserIdByName(connection.TemplateSecurityGroup);
                connection.TemplateSecurityGroup = String.Empty;
            }

            connection.SharedTemplate = false;

            connection.ID = Guid.NewGuid();
        }

        /// <summary>
        /// Fills only an empty group. A null target or empty groupName returns the target
        /// unchanged. For example, group "" with groupName "Prod" becomes "Prod", while "Dev" stays
        /// "Dev".
        /// </summary>
        private static Connection ApplyDefaultGroup(Connection target, string groupName)
        {
            if (target == null || String.IsNullOrEmpty(groupName))
            {
                return target;
            }

            if (String.IsNullOrEmpty(target.Group))
            {
                target.Group = groupName;
            }

            return target;
        }

        /// <summary>
        /// With no file and existingOnly false, the descriptors are tried in order: connection,
        /// credential, document, group. The first family that knows the typeId shapes the new
        /// connection, and an unknown id falls back to a configured RDP connection. Every non-null
        /// result passes through ApplyDefaultGroup.
        /// </summary>
        private static Connection LoadTemplate(string typeId, string templateName, bool existingOnly, string groupName)
        {
            String path = GetTemplatePath(typeId, templateName);

            if (!File.Exists(path))
            {
                if (existingOnly)
                {
                    return null;
                }
                else
                {
                    ConnectionTypeInfo def = TemplateManager.FindConnectionTypeInfo(typeId);

                    if (def != null)
                    {
                        ConnectionType contype = def.ConnectionType;
                        Connection newconnection = ConnectionHelper.CreateConnection(contype, false);
                        newconnection.ConnectionSubType = ((SubTypeContactHandler)def).ConnectionSubType;
                        // Only the connection-type branch passes the template name on, through
                        // ApplyDefaults.
                        def.ApplyDefaults(newconnection, templateName);
                        return TemplateManager.ApplyDefaultGroup(newconnection, groupName);
                    }

                    CredentialTypeInfo creddef = TemplateManager.FindCredentialTypeInfo(typeId);

                    if (creddef != null)
                    {
                        Connection newconnection = ConnectionHelper.CreateConnection(ConnectionType.Credential, false);
                        newconnection.Credentials.CredentialType = creddef.TypeValue;
                        newconnection.Credentials.ConnectionSubType = ((SubTypeContactHandler)creddef).ConnectionSubType;
                        return TemplateManager.ApplyDefaultGroup(newconnection, groupName);
                    }

                    DocumentTypeInfo docudef = TemplateManager.FindDocumentTypeInfo(typeId);

                    if (docudef != null)
                    {
                        Connection newconnection = ConnectionHelper.CreateConnection(ConnectionType.Document, false);
                        newconnection.Document.DocumentType = docudef.TypeValue;
                        newconnection.Document.ConnectionSubType = ((SubTypeContactHandler)docudef).ConnectionSubType;
                        return TemplateManager.ApplyDefaultGroup(newconnection, groupName);
                    }

                    GroupTypeInfo groupdef = TemplateManager.FindGroupTypeInfo(typeId);

                    if (groupdef != null)
                    {
                        Connection newconnection = ConnectionHelper.CreateConnection(ConnectionType.Group, false);
                        newconnection.GroupDetails.GroupType = groupdef.TypeValue;
                        newconnection.GroupDetails.ConnectionSubType = ((SubTypeContactHandler)groupdef).ConnectionSubType;
                        return TemplateManager.ApplyDefaultGroup(newconnection, groupName);
                    }

                    return TemplateManager.ApplyDefaultGroup(ConnectionHelper.CreateConnection(ConnectionType.RDPConfigured, false), groupName);
                }
            }

            // An existing file that deserializes to null or an empty array gives null. Otherwise
            // the first element is used and any others are ignored.
            Connection[] connectionArray = Serializer.Deserialize(path, typeof(Connection[])) as Connection[];

            if (connectionArray == null)
            {
                return null;
            }

            if (connectionArray.Length == 0x00000000)
            {
                return null;
            }

            return TemplateManager.ApplyDefaultGroup(connectionArray[0x00000000], groupName);
        }

        /// <summary>
        /// Ordinal comparison with a null name on the left treated as empty, so "B" sorts before
        /// "a". CompareSelectionByTemplateName applies the same rule.
        /// </summary>
        private static int CompareByTemplateName(Connection x, Connection y)
        {
            return String.Compare(StringUtils.NullToEmpty(x.TemplateName), y.TemplateName, StringComparison.Ordinal);
        }

        private static int CompareSelectionByTemplateName(Connection x, Connection y)
        {
            return String.Compare(StringUtils.NullToEmpty(x.TemplateName), y.TemplateName, StringComparison.Ordinal);
        }

        #endregion
    }
}
