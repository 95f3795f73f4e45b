using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections {
    public class ConnectionManagerProxy : IConnectionManager, INamed
    {
        public ConnectionManagerProxy(){}
        
        public ItemList<Connection> RootConnections { get { return TemplateManager.LocalTemplates; } }
               
        public string Title { get { return "SystemServices"; } }
      
        public ItemList<Connection> RecentConnections { get { return TemplateManager.SharedTemplates; } }

        public ItemList<Connection> FavoriteConnections { get { return TemplateManager.AllTemplates; } }

        public void AddConnection(Connection connection){ TemplateManager.AddLocalTemplate(connection); } 

        public void SaveConnection(Connection connection, bool notify = true) { TemplateManager.AddSharedTemplate(connection, notify); }

        public void CopyConnection(Connection source, Connection destination, bool option1 = true, bool option2 = true, bool option3 = true, bool option4 = true, bool option5 = false, bool option6 = true, bool option7 = false) { TemplateManager.CopyConnectionSettings(source, destination, option1, option2, option3, option4, option5, option6, option7); } 

        public Connection CreateConnection(string name, bool flag, string source, bool prompt = false) { return TemplateManager.OpenConnection(name, flag, source, prompt); }

        public Connection CreateConnection(string name, string group, bool flag, string source, bool prompt = false) { return TemplateManager.OpenConnection(name, group, flag, source, prompt); }

        public Connection CreateConnection(ConnectionType connectionType, string name, bool flag, string source) { return TemplateManager.OpenConnection(connectionType, name, flag, source); }

        public Connection CreateConnection(GroupConnectionType connectionType, string name, bool flag, string source) { return TemplateManager.OpenConnection(connectionType, name, flag, source); }

        public Connection CreateConnection(DataEntryConnectionType connectionType, string name, bool flag, string source) { return TemplateManager.OpenConnection(connectionType, name, flag, source); }

        public Connection CreateConnection(CredentialResolverConnectionType connectionType, string name, bool flag, string source) { return TemplateManager.OpenConnection(connectionType, name, flag, source); }

        public Connection CreateConnection(DocumentConnectionType connectionType, string name, bool flag, string source) { return TemplateManager.OpenConnection(connectionType, name, flag, source); }
        
        public Connection GetConnection(string id) { return TemplateManager.CloneConnectionTemplate(id); } 

        public Connection NewConnection(bool flag = false) { return TemplateManager.LoadDefaultTemplate(flag); }
        
        public Connection NewFolderConnection(bool flag = false) { return TemplateManager.LoadDefaultPrivateKeyTemplate(flag); }
        
        public bool ConnectionExists(string name, string group = null) { return TemplateManager.EditTemplate(name, group); }
        
        public Connection FindConnection(string id) { return TemplateManager.FindTemplate(id); } 
        
        public string GetConnectionPath(Connection connection) { return TemplateManager.GetTemplateDisplayName(connection); }
        
        public bool IsConnectionUnique(string name, string group = null) { return TemplateManager.TemplateFileExists(name, group); } 
        
        public void DeleteConnection(Connection connection) { TemplateManager.RemoveLocalTemplate(connection); }
        
        public void RefreshConnection(Connection connection) { TemplateManager.UnshareTemplate(connection); }

        public void DeleteConnectionByName(string name) { TemplateManager.DeleteTemplateFile(name); }
        
        public Connection GetConnections(bool flag = false, Connection[] connections = null) { return TemplateManager.SelectTemplate(flag, connections); }

        public void SetConnectionEnabled(Connection connection, bool enabled) { TemplateManager.UpdateTemplateSourceIds(connection, enabled); }
    }
    
    public static class OnePasswordKeychainCache {
        public enum OnePasswordStatus
        {
            Running = 0,
            NotInstalled,
            NotRunning,
            UserAbort,
            WrongVersion,
        }    
        
        private static readonly Dictionary<string, System.Security.SecureString> storedPasswords = new Dictionary<string, System.Security.SecureString>();
        public static void StorePassword(string path, System.Security.SecureString password) { if (storedPasswords.ContainsKey(path)) { storedPasswords[path] = password; } else { storedPasswords.Add(path, password); } }
        public static System.Security.SecureString GetStoredPassword(string path) { if (storedPasswords.ContainsKey(path)) { return storedPasswords[path]; } return null; }
        public static OnePasswordManagement.Keychain CreateKeychain(string path, string password) {
            string expandedPath = VariableExpander.ExpandPath(path);
            try { return new OnePasswordManagement.Keychain(expandedPath, password);}catch(System.ArgumentException ex){AppServices.ErrorLogger.LogError(ex);return null;}
        }
        public static OnePasswordManagement.Keychain OpenKeychain(string path) {
            string expandedPath = VariableExpander.ExpandPath(path);
            if(HasStoredPassword(path)){
                try { return new OnePasswordManagement.Keychain(expandedPath, Daldevel.Utils.StringUtils.SecureStringToString(storedPasswords[path]));}catch(System.ArgumentException ex){AppServices.ErrorLogger.LogError(ex);return null;} 
            }
            
            PassphraseResult passphraseResult = AppServices.Dialogs.PromptForPassphrase(path);
            if(passphraseResult.Canceled){return null;}
            
            try { OnePasswordManagement.Keychain keychain = new OnePasswordManagement.Keychain(expandedPath, passphraseResult.Passphrase); StorePassword(path, Daldevel.Utils.StringUtils.ToSecureString(passphraseResult.Passphrase)); return keychain;}catch(System.ArgumentException ex){AppServices.ErrorLogger.LogError(ex);return null;}
        }
        
        public static OnePasswordManagement.Keychain OpenKeychain(CredentialsConnection connection) {
            if(string.IsNullOrEmpty(connection.OnePasswordDatabase)){return null;}
            if(connection.OnePasswordAlwaysPromptForPassword || string.IsNullOrEmpty(connection.OnePasswordDatabasePassword)){return OpenKeychain(connection.OnePasswordDatabase);}
            try { return new OnePasswordManagement.Keychain(VariableExpander.ExpandPath(connection.OnePasswordDatabase), connection.OnePasswordDatabasePassword);}catch(System.ArgumentException ex){AppServices.ErrorLogger.LogError(ex);return null;}
        }
        
        public static bool HasStoredPassword(string path) { return storedPasswords.ContainsKey(path); }
        
        public static OnePasswordManagement.KeychainItem GetKeychainItem(CredentialsConnection connection) {
            OnePasswordManagement.KeychainItem item = default(OnePasswordManagement.KeychainItem);
            OnePasswordManagement.Keychain keychain = null;
            if(!string.IsNullOrEmpty(connection.OnePasswordDatabase)){try{keychain = OpenKeychain(connection);}catch(System.ArgumentException ex){if(ex.ParamName == "Database filename"){AppServices.ErrorLogger.LogError(ex);AppServices.Dialogs.ShowError(ErrorMessages.UnableToOpenOnePasswordDataFolder);return null;}}catch(System.Exception ex){AppServices.ErrorLogger.LogError(ex);return null;}}
            if(keychain == null){AppServices.ErrorLogger.LogError("One Password Keychain is null");return null;}
            string uuid = string.Empty;
            ItemResult itemResult = AppServices.Dialogs.SelectOnePasswordItem(connection);
            if(!itemResult.Canceled){uuid = itemResult.UuId;}
            if(!keychain.TryGetItem(uuid, ref item)){AppServices.ErrorLogger.LogError("Unable to Get Item from One Password Keychain for " + connection.OnePasswordName);AppServices.Dialogs.ShowError(ErrorMessages.UnableToLoadOnePasswordEntryHasItBeenDeleted);return null;}
            return item;
        }   
    }

    public class OnePasswordKeychainProvider : IKeychainProvider, INamed
    {
        public OnePasswordKeychainProvider(){}
        
        public string Title { get { return "OnePassword"; } }
      
        public OnePasswordManagement.Keychain OpenKeychain(string path) { return OnePasswordKeychainCache.OpenKeychain(path); }
        
        public OnePasswordManagement.Keychain CreateKeychain(string path, string password) { return OnePasswordKeychainCache.CreateKeychain(path, password); }
        
        public OnePasswordManagement.Keychain OpenKeychain(CredentialsConnection connection) { return OnePasswordKeychainCache.OpenKeychain(connection); }
        
        public OnePasswordManagement.KeychainItem GetKeychainItem(CredentialsConnection connection) { return OnePasswordKeychainCache.GetKeychainItem(connection); }
    }
}
