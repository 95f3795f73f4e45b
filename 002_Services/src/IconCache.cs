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
        private static void AddEntry(string key, ConnectionAccessRight entry)
        {
            if (entries.ContainsKey(key))
                return;
            entries.Add(key, entry);
        }
        private static List<CustomImage> LoadImageList()
        {
            List<CustomImage> oList = new List<CustomImage>();
            IEnumerable<string> files = Directory.EnumerateFiles(AppPaths.BundledResourcesFolder, "*32.png");
            foreach (string filePath in files)
            {
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                string pack_path = Path.GetDirectoryName(filePath);
                if (string.IsNullOrEmpty(fileName))
                    continue;

                string imageName = fileName.Substring(0, fileName.Length - 5);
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
