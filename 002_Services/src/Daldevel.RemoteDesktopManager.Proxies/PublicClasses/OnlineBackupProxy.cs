/*
 * Exposes the cloud account's backup operations as an online backup service. Every member forwards
 * straight to the static CloudAccount, so sign-in state, expiry, history and restores are read on
 * each call, with no state kept in this class.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
    public class OnlineBackupProxy : IOnlineBackupService, INamed
    {
        public bool HasOnlineAccess
        {
            // Access is just the inverse of the expiry flag and does not consult IsSignedIn, so
            // callers that need both must check each one.
            get { return !CloudAccount.IsOnlineBackupExpired; }
        }

        public bool IsSignedIn
        {
            get { return CloudAccount.IsLogged; }
        }

        public string DisplayName
        {
            get { return StringTable.ReadString(560707); }
        }

        public RDMOSaveBackupResult SaveBackup(DataSource2 dataSource, string name, int version, int retention, bool overwrite)
        {
            return CloudAccount.SaveBackup(dataSource, name, version, retention, overwrite);
        }

        public RDMOCreateAccountResult CreateAccount(RDMOCreateAccountInfo accountInfo)
        {
            return CloudAccount.CreateAccount(accountInfo);
        }

        public RDMOBackupHistory[] GetBackupHistory(string backupName)
        {
            return CloudAccount.GetBackupHistory(backupName);
        }

        public Connection[] RestoreConnections(string backupName, int version)
        {
            return CloudAccount.RestoreBackup(backupName, version);
        }
    }
}
