/*
 * Exposes icon lookups as an instance that forwards calls to the static IconCache, plus an
 * event-args type that carries a named provider. IconProvider keeps no fields, so every instance
 * reads the same IconCache state, and each member except SpecialFolderPath is a one-line
 * pass-through. Callers can therefore hold IconProvider through the IIconCache interface instead
 * of calling IconCache directly.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    /// <summary>
    /// Implements INamed, so an instance can be wrapped in ProviderEventArgs.
    /// </summary>
    public class IconProvider : IIconCache, INamed
    {
        /// <summary>
        /// Get the large image list
        /// </summary>
        public IconList LargeIcons
        {
            // The list is fetched from IconCache on every read rather than stored, so callers see
            // whatever IconCache holds at that moment.
            get { return IconCache.LargeImageList; }
        }

        public string SpecialFolderPath
        {
            // This is the only member that reads from StringTable instead of IconCache; entry 40
            // is passed as it stands.
            get { return StringTable.ReadString(40); }
        }

        /// <summary>
        /// Get the small image list
        /// </summary>
        public IconList SmallIcons
        {
            get { return IconCache.SmallImageList; }
        }

        /// <summary>
        /// The compiler picks a GetIcon overload from the static type of the first argument, so a
        /// ContactConnectionType value reaches IconCache's matching overload and not the
        /// ConnectionType one.
        /// </summary>
        public ImageResource GetIcon(ConnectionType type, string key)
        {
            return IconCache.GetIcon(type, key);
        }

        public ImageResource GetIcon(ContactConnectionType type, string key)
        {
            return IconCache.GetIcon(type, key);
        }
        public ImageResource GetIcon(DataEntryConnectionType type, string key)
        {
            return IconCache.GetIcon(type, key);
        }

        public ImageResource GetIcon(GroupConnectionType type, string key)
        {
            return IconCache.GetIcon(type, key);
        }

        public ImageResource GetIcon(CredentialResolverConnectionType type, string key)
        {
            return IconCache.GetIcon(type, key);
        }
        public ImageResource GetIcon(SessionToolConnectionType type, string key)
        {
            return IconCache.GetIcon(type, key);
        }

        /// <summary>
        /// The second argument is named url here, but it is passed on exactly like the key in the
        /// other overloads.
        /// </summary>
        public ImageResource GetIcon(DocumentConnectionType type, string url)
        {
            return IconCache.GetIcon(type, url);
        }

        public ImageResource GetIcon(VPNApplication type, string key)
        {
            return IconCache.GetIcon(type, key);
        }

        /// <summary>
        /// The status icon overloads cover the same eight type enums as GetIcon, each forwarding to
        /// IconCache.GetStatusIcon.
        /// </summary>
        public ImageResource GetStatusIcon(ConnectionType type, string key)
        {
            return IconCache.GetStatusIcon(type, key);
        }

        public ImageResource GetStatusIcon(ContactConnectionType type, string key)
        {
            return IconCache.GetStatusIcon(type, key);
        }

        public ImageResource GetStatusIcon(DocumentConnectionType type, string key)
        {
            return IconCache.GetStatusIcon(type, key);
        }

        public ImageResource GetStatusIcon(DataEntryConnectionType type, string key)
        {
            return IconCache.GetStatusIcon(type, key);
        }

        public ImageResource GetStatusIcon(GroupConnectionType type, string key)
        {
            return IconCache.GetStatusIcon(type, key);
        }

        public ImageResource GetStatusIcon(CredentialResolverConnectionType type, string key)
        {
            return IconCache.GetStatusIcon(type, key);
        }

        public ImageResource GetStatusIcon(SessionToolConnectionType type, string key)
        {
            return IconCache.GetStatusIcon(type, key);
        }

        public ImageResource GetStatusIcon(VPNApplication type, string key)
        {
            return IconCache.GetStatusIcon(type, key);
        }

        /// <summary>
        /// The default of 2000 is applied at this call, so a caller that omits timeout always
        /// passes 2000 to IconCache.
        /// </summary>
        public ImageResource LoadIconWithTimeout(string key, ImageResource defaultIcon, int timeout = 2000)
        {
            return IconCache.LoadIconWithTimeout(key, defaultIcon, timeout);
        }

        public ImageResource GetIconByIndex(string fileName, int index)
        {
            return IconCache.GetIconByIndex(fileName, index);
        }

        public ImageResource GetIconFromFile(string fileName)
        {
            return IconCache.GetIconFromFile(fileName);
        }

        /// <summary>
        /// Returns a position in an icon list rather than an image, unlike GetConnectionIcon.
        /// </summary>
        public int GetConnectionIconIndex(Connection connection)
        {
            return IconCache.GetConnectionIconIndex(connection);
        }

        public ImageResource GetConnectionIcon(Connection connection)
        {
            return IconCache.GetConnectionIcon(connection);
        }

        public ImageResource GetConnectionOverlay(Connection connection)
        {
            return IconCache.GetConnectionOverlay(connection);
        }
    }

    public class ProviderEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor; a null provider is accepted and returned unchanged.
        /// </summary>
        private readonly INamed _provider;

        public ProviderEventArgs(INamed provider)
        {
            _provider = provider;
        }

        public INamed Provider
        {
            get { return _provider; }
        }
    }
}
