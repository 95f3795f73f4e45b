/*
 * Keeps one process-wide temporary connection in static fields. It is created lazily on the first
 * read of CurrentConnection and can be replaced through the setter or by SetCurrentConnection,
 * which stores a clone and saves the given connection. An ownership flag records whether the held
 * instance was built here, and SetCurrentConnection uses it to pick the save path. The remaining
 * properties answer permission and credential questions.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    /// <summary>
    /// Service to store a temporary connection
    /// </summary>
    internal static class CurrentConnectionState
    {
        /// <summary>
        /// True only while the held connection was created by CreateTemporaryConnection; the setter
        /// and SetCurrentConnection both clear it.
        /// </summary>
        private static bool TemporaryConnectionOwned;
        private static Connection TemporaryConnection;


        public static bool CanAddToRoot
        {
            get
            {
                if (!ConnectionHelper.IsAvailable2)
                    return false;

                // This is checked before DenyAddInRoot, so the override lets administrators add at
                // root even when that deny is set.
                if (AdminOverrides.IsAdministrator)
                    return true;

                if (SecurityContext.CustomSecurity.DenyAddInRoot)
                    return false;

                return ConnectionPermissions.HasDataSourceRight(SecurityRoleDataSourceRight.ConnectionEditAdd, true);
            }
        }

        public static bool CanManageSecurity
        {
            get
            {
                if (AppSettings.IsSecurityEnabled)
                {
                    return ConnectionPermissions.HasDataSourceRight(SecurityRoleDataSourceRight.TemporaryConnectionView, false);
                }

                return false;
            }
        }

        public static bool HasCredentials
        {
            get
            {
                // Unlike the CurrentConnection getter, this does not create a connection; when
                // none is held, the answer is false.
                if (TemporaryConnection == null)
                    return false;

                if (!string.IsNullOrEmpty(TemporaryConnection.CredentialConnectionID) || !string.IsNullOrEmpty(TemporaryConnection.Root.UserName) || !string.IsNullOrEmpty(TemporaryConnection.Root.Password))
                {
                    return true;
                }

                return false;
            }
        }

        // ACCESSORS
        public static Connection CurrentConnection
        {
            get
            {
                if (TemporaryConnection == null)
                {
                    CreateTemporaryConnection();
                }

                return TemporaryConnection;
            }
            set
            {
                if (value == null)
                    return;

                if (value.ConnectionType != ConnectionType.TemporaryConnectionRepresentative)
                    return;

                // A null value, a non-representative type, or the same instance is ignored, so
                // ownership only drops when a new connection is accepted.
                if (value == TemporaryConnection)
                    return;

                TemporaryConnectionOwned = false;
                TemporaryConnection = value;
            }
        }

        public static void ResetCurrent()
        {
            // The ownership flag is left as it is; the next CurrentConnection read builds a fresh
            // connection with a new ID.
            TemporaryConnection = null;
        }

        public static void SetCurrentConnection(Connection c)
        {
            // A clone is held, so later edits to c do not change the stored temporary connection.
            TemporaryConnection = c.CloneToNewConnection(null);
            if (TemporaryConnectionOwned)
            {
                ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, c, false);
                TemporaryConnectionOwned = false;
            }
            else
            {
                ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, c, ConnectionDataSourceDestination.Local_RDP4_Online, true);
            }
        }

        /// <summary>
        /// Create the TemporaryConnection
        /// </summary>
        private static void CreateTemporaryConnection()
        {
            TemporaryConnectionOwned = true;
            TemporaryConnection = new Connection();
            TemporaryConnection.ID = Guid.NewGuid();
            TemporaryConnection.ConnectionType = ConnectionType.TemporaryConnectionRepresentative;
            TemporaryConnection.Name = "Temporary Connection";
        }
    }
}
