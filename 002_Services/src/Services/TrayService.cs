/*
 * Tracks favorite connections from two sources: a connection's own IncludeInFavorite flag and the
 * user's list of favorite IDs in settings. IsFavorite accepts either source, while IsUserFavorite
 * and HasFavoriteFlag each check one. Only the user list is changed, by AddFavorite and
 * RemoveFavorite, which save settings after a change.
 */
using Daldevel.RemoteDesktopManager.Business;
using System.Linq;

namespace App.Connections
{
    public static class FavoriteConnections
    {
        /// <summary>
        /// Filters the active connections in their existing order, keeping any that IsFavorite
        /// accepts.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.Business.Connection[] FavoriteConnections2
        {
            get
            {
                System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Connection> favorites = new System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Connection>();
                foreach (Daldevel.RemoteDesktopManager.Business.Connection connection in ConnectionHelper.ActiveConnections)
                {
                    if (IsFavorite(connection))
                    {
                        favorites.Add(connection);
                    }
                }
                return favorites.ToArray();
            }
        }

        public static void AddFavorite(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            // A connection already in the user list is skipped, so its ID is never added twice. A
            // connection that is only flagged still gets added to the list.
            if (connection == null || IsUserFavorite(connection))
            {
                return;
            }

            AppConfig.UserSettings.UserFavorites.Add(connection.ID);
            AppConfig.Save();
        }

        public static bool IsFavorite(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
            {
                return false;
            }
            if (connection.IncludeInFavorite)
            {
                return true;
            }

            return AppConfig.UserSettings.UserFavorites.Contains(connection.ID);
        }

        public static bool IsUserFavorite(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
            {
                return false;
            }
            return AppConfig.UserSettings.UserFavorites.Contains(connection.ID);
        }

        public static bool HasFavoriteFlag(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
            {
                return false;
            }
            return connection.IncludeInFavorite;
        }

        public static void RemoveFavorite(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            // Only the user-list entry is removed. A connection with IncludeInFavorite set still
            // counts as a favorite afterwards.
            if (connection == null || IsUserFavorite(connection) == false)
            {
                return;
            }

            bool result = AppConfig.UserSettings.UserFavorites.Remove(connection.ID);
            AppConfig.Save();
        }
    }
}
