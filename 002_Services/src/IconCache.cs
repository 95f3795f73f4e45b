using System.Collections;
using System.Collections.Generic;
using System.IO;
using Daldevel.Utils;

namespace App.Connections
{
    public static class IconCache
    {
        public static string ImageDirectory = null;
        private static readonly System.Collections.Hashtable entries;
        private static List<CustomImage> images;
        public static string KeyPrefix => "Icons" + Path.DirectorySeparatorChar;
        public static string KeySuffix => "IconPacks" + Path.DirectorySeparatorChar;
        public static CustomImage[] GetEntries()
        {
            if (images == null)
                images = LoadImageList();
            return images.ToArray();
        }
        public static void Reload() => images = LoadImageList();
        public static ImageResource GetLargeImage(string name)
        {
            if (name.StartsWith("Icons" + Path.DirectorySeparatorChar))
            {
                if (entries[name] is ConnectionAccessRight entry)
                    return entry.DefaultLargeImage;
            }

            string imagePath = FileUtils.Combine(AppPaths.BundledResourcesFolder, name) + "_32.bmp";
            if (!File.Exists(imagePath))
            {
                return null;
            }

            var image = Serialization2.GetService<ModelData>().LoadImage(imagePath);
            if (image.Width != 32 || image.Height != 32)
            {
                var resized = (AppServices.ImageEncoder.Resize(image, 32, 32) as ImageDocument);
                return resized;
            }
            return image;
        }
        public static ImageResource GetSmallImage(string name)
        {
            if (name.StartsWith("Icons" + Path.DirectorySeparatorChar))
            {
                if (entries[name] is ConnectionAccessRight entry)
                    return entry.DefaultSmallImage;
            }

            string imagePath = FileUtils.Combine(AppPaths.BundledResourcesFolder, name) + "_16.bmp";
            if (!File.Exists(imagePath))
            {
                return null;
            }

            var image = Serialization2.GetService<ModelData>().LoadImage(imagePath);
            if (image.Width != 16 || image.Height != 16)
            {
                var resized = (AppServices.ImageEncoder.Resize(image, 16, 16) as ImageDocument);
                return resized;
            }
            return image;
        }
        static IconCache()
        {
            entries = new Hashtable();
            foreach (var descriptor in ConnectionRegistry.ConnectionTypeDescriptors)
            {
                string key = "Icons" + Path.DirectorySeparatorChar + descriptor.TypeID;
                AddEntry(key, descriptor);
            }

            foreach (var handler in ConnectionLabels.ConnectionTypeDescriptors)
            {
                string key = "Icons" + Path.DirectorySeparatorChar + handler.TypeID;
                AddEntry(key, handler);
            }
        }
        /// <summary>
        /// The large icons of the entry types, in the order of their index.
        /// </summary>
        public static IconList LargeImageList
        {
            get { return BuildImageList(true); }
        }

        public static IconList SmallImageList
        {
            get { return BuildImageList(false); }
        }

        /// <summary>
        /// The icon of an entry type and sub type: its descriptor's, else the one of the type alone, else a blank placeholder.
        /// </summary>
        public static ImageResource GetIcon(System.Enum type, string key)
        {
            return GetTypeImage(type, key, true);
        }

        /// <summary>
        /// The small icon that an entry of a type shows for its status (the type's own when it has no status).
        /// </summary>
        public static ImageResource GetStatusIcon(System.Enum type, string status)
        {
            if (string.IsNullOrEmpty(status))
            {
                return GetTypeImage(type, string.Empty, false);
            }

            return ImageLoader.LoadImage("Status" + status);
        }

        public static ImageResource GetConnectionIcon(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (!string.IsNullOrEmpty(connection.Image))
            {
                ImageResource image = GetLargeImage(connection.Image);
                if (image != null)
                {
                    return image;
                }
            }

            return GetIcon(connection.ConnectionType, connection.ConnectionSubType);
        }

        public static int GetConnectionIconIndex(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            IconList list = LargeImageList;
            ImageResource icon = GetConnectionIcon(connection);
            return list.Contains(icon.Key) ? list.IndexOf(list[icon.Key]) : -1;
        }

        /// <summary>
        /// The image drawn over the icon of an entry that stands in several folders; null for the others.
        /// </summary>
        public static ImageResource GetConnectionOverlay(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            return connection.IsShortcut ? ImageLoader.LoadImage("OverlayShortcut") : null;
        }

        public static ImageResource GetIconFromFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }

            return Serialization2.GetService<ModelData>().LoadImage(fileName);
        }

        /// <summary>
        /// An icon of a file holding icons: a file holds one icon here, the first.
        /// </summary>
        public static ImageResource GetIconByIndex(string fileName, int index)
        {
            return index == 0 ? GetIconFromFile(fileName) : null;
        }

        /// <summary>
        /// The bundled icon of a name, or the default icon when it is missing or takes longer than the timeout.
        /// </summary>
        public static ImageResource LoadIconWithTimeout(string key, ImageResource defaultIcon, int timeout = 2000)
        {
            var loading = System.Threading.Tasks.Task.Run(() => GetLargeImage(key));
            if (!loading.Wait(timeout) || loading.Result == null)
            {
                return defaultIcon;
            }

            return loading.Result;
        }

        private static ImageResource GetTypeImage(System.Enum type, string subType, bool large)
        {
            string typeId = Daldevel.RemoteDesktopManager.Business.SubTypeContactHandler.BuildTypeId(type, subType);
            ConnectionAccessRight entry = (entries["Icons" + Path.DirectorySeparatorChar + typeId] ?? entries["Icons" + Path.DirectorySeparatorChar + type]) as ConnectionAccessRight;
            if (entry != null)
            {
                return large ? entry.DefaultLargeImage : entry.DefaultSmallImage;
            }

            return ImageLoader.LoadImage(typeId + (large ? "Large" : "Small"));
        }

        private static IconList BuildImageList(bool large)
        {
            var list = new IconList();
            foreach (ConnectionAccessRight entry in entries.Values)
            {
                ImageResource image = large ? entry.DefaultLargeImage : entry.DefaultSmallImage;
                if (!list.Contains(image.Key))
                {
                    list.Add(image);
                }
            }

            return list;
        }

        private static void AddEntry(string key, ConnectionAccessRight entry)
        {
            if (entries.ContainsKey(key))
                return;
            entries.Add(key, entry);
        }
        private static List<CustomImage> LoadImageList()
        {
            List<CustomImage> oList = new List<CustomImage>();
            IEnumerable<string> files = Directory.EnumerateFiles(AppPaths.BundledResourcesFolder, "*_32.bmp");
            foreach (string filePath in files)
            {
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                string pack_path = Path.GetDirectoryName(filePath);
                if (string.IsNullOrEmpty(fileName))
                    continue;

                string imageName = fileName.Substring(0, fileName.Length - 3);
                string smallImagePath = FileUtils.Combine(pack_path, imageName + "_16.bmp");
                if (!File.Exists(smallImagePath))
                    continue;

                var imageEntry = new CustomImage();
                imageEntry.ImageName = imageName;
                imageEntry.ImageMD5 = SecurityContext.ComputeHash2(imageName);

                MainThreadDispatcher.RunOnMainThread(() =>
                {
                    imageEntry.LargeImage = Serialization2.GetService<ModelData>().LoadImage(filePath);
                    imageEntry.SmallImage = Serialization2.GetService<ModelData>().LoadImage(smallImagePath);
                }, false);

                oList.Add(imageEntry);
            }
            return oList;
        }
    }
}
