/*
 * Reads and writes a single object of any type to the one application data file, logging failures
 * rather than throwing. Callers of Load must handle a default result.
 */
using System;
using System.IO;

namespace App.Connections
{
    public static class FileSerializer
    {
        public static T Load<T>()
        {
            if (File.Exists(AppPaths.ApplicationDataFile))
            {
                try
                {
                    // A stored object of another type fails this cast inside the try, so it is
                    // logged too.
                    return (T)Serializer.DeserializeFromFile(AppPaths.ApplicationDataFile, typeof(T));
                }
                catch (Exception exception)
                {
                    ConnectionLogHelper.LogError(exception, true);
                }
            }

            // A missing or unreadable file yields null for reference types.
            return default(T);
        }

        public static void Save<T>(T value)
        {
            try
            {
                Serializer.SerializeToFile(AppPaths.ApplicationDataFile, value);
            }
            catch (Exception exception)
            {
                ConnectionLogHelper.LogError(exception, true);
            }
        }
    }
}
