/*
 * Keeps named connection play lists as serialized files in the play list folder, and opens,
 * exports, renames and clones them. Every load, save and delete finds its file through
 * GetPlayListFileName, so all of them use the same folder and suffix. Opening, exporting and the
 * startup list only act on items from the current data source whose connection ID still resolves.
 * A reserved name holds the current selection: GetPlayListNames hides it, and OpenDefaultPlayList
 * falls back to it when the configured default cannot be loaded.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace App.Connections
{
    public static class PlayListManager
    {
        public static string DefaultFileName;

        /// <summary>
        /// Removing a list that has no file does nothing and raises no error.
        /// </summary>
        public static void DeletePlayList(string name)
        {
            string fileName = GetPlayListFileName(name);

            if (!File.Exists(fileName))
            {
                return;
            }

            File.Delete(fileName);
        }

        public static ConnectionPlayList ClonePlayList(ConnectionPlayList batch, bool updateFromCurrentDatasource)
        {
            // The name and item list go to the constructor; description, wait time and image data
            // are copied after it.
            ConnectionPlayList clone = new ConnectionPlayList(batch.Name, batch.List);
            clone.Description = batch.Description;
            clone.WaitTime = batch.WaitTime;
            clone.Image = batch.Image;
            clone.ImageMD5 = batch.ImageMD5;

            // When asked, every item in the clone is pointed at the current data source, so the
            // data source checks in OpenPlayList and ExportPlayListConnections will accept it.
            if(updateFromCurrentDatasource)
            {
                foreach (var item in clone.List)
                {
                    item.DataSourceID = ConnectionHelper.CurrentDataSource.ID;
                }
            }

            return clone;
        }

        public static ConnectionPlayList ResolvePlayList(ConnectionPlayList batch)
        {
            // Delegates to the dialog service and passes its result through unchanged, null
            // included.
            return AppServices.Dialogs.ResolvePlayList(batch);
        }

        /// <summary>
        /// Opens each item's connection in list order and pauses for batch.WaitTime after each one
        /// actually opened; items from another data source, or whose connection ID no longer
        /// resolves, are skipped without a pause.
        /// </summary>
        public static void OpenPlayList(ConnectionPlayList batch, bool sequentially)
        {
            if (null == batch)
                return;

            foreach (ConnectionPlayListItem _pli in batch.List)
            {
                if (_pli.DataSourceID != ConnectionHelper.CurrentDataSource.ID)
                    continue;

                Connection c = ConnectionHelper.FindConnectionById(_pli.ConnectionID, null);

                if (c != null)
                {
                    OpenConnectionMode mode = OpenConnectionMode.Default;

                    // Opening in sequence forces tabbed mode; otherwise the default mode is used.
                    if (sequentially)
                    {
                        mode = OpenConnectionMode.Tabbed;
                    }

                    OpenConnectionParameter param = new OpenConnectionParameter(mode);
                    // The application is not brought to the front for each connection that opens.
                    param.FocusApplication = false;
                    ConnectionHelper.OpenConnection(c, param);
                    AppServices.Dialogs.Sleep(batch.WaitTime);
                }
            }
        }

        public static void OpenPlayList(string name, bool sequentially)
        {
            OpenPlayList(LoadPlayList(name), sequentially);
        }

        /// <summary>
        /// Any exception from building the path or deserializing is passed to HandleThreadAbort and
        /// then returned as null, so callers check for null instead of catching.
        /// </summary>
        public static ConnectionPlayList LoadPlayList(string name)
        {
            try
            {
                string batchFileName = GetPlayListFileName(name);
                return Serializer.DeserializeFromFile<ConnectionPlayList>(batchFileName, false);
            }
            catch (Exception e)
            {
                ConnectionLogHelper.HandleThreadAbort(e);
                return null;
            }
        }

        /// <summary>
        /// Returns file names without their suffix and leaves out the reserved current-selection
        /// list; a folder holding a list named Work plus the selection file gives just Work.
        /// </summary>
        public static string[] GetPlayListNames()
        {
            string[] _bat = Directory.GetFiles(AppPaths.PlaylistFolder);
            List<string> _batch = new List<string>();

            foreach (string b in _bat)
            {
                string batch = Path.GetFileNameWithoutExtension(b);

                if (IsCurrentSelectionList(batch))
                    continue;

                _batch.Add(batch);
            }

            return _batch.ToArray();
        }

        /// <summary>
        /// Unlike GetPlayListNames, this keeps the current-selection list; a file that fails to
        /// deserialize or gives null is skipped, so one bad file does not stop the rest.
        /// </summary>
        public static ConnectionPlayList[] LoadAllPlayLists()
        {
            string[] _bat = Directory.GetFiles(AppPaths.PlaylistFolder);
            List<ConnectionPlayList> _batch = new List<ConnectionPlayList>();

            foreach (string b in _bat)
            {
                ConnectionPlayList batch = null;

                try
                {
                    batch = Serializer.DeserializeFromFile<ConnectionPlayList>(b, false);
                }
                catch (Exception e)
                {
                    // Problem loading the batch list
                    ConnectionLogHelper.HandleThreadAbort(e);
                }

                if (batch == null)
                    continue;

                _batch.Add(batch);
            }

            return _batch.ToArray();
        }

        public static void OpenDefaultPlayList()
        {
            // Runs only for licensed editions, and stops early when the configured default equals
            // the fixed table string compared below.
            if (!Edition.IsLicensed)
                return;

            if (AppConfig.ActionQueueSettings.DefaultPlayList == StringTable.ReadString(548259))
                return;

            ConnectionPlayList batch = null;
            if (!String.IsNullOrEmpty(AppConfig.ActionQueueSettings.DefaultPlayList))
                batch = PlayListManager.LoadPlayList(AppConfig.ActionQueueSettings.DefaultPlayList);

            if (batch == null)
            {
                // Default play list not found. Reset the default and fall back to the saved selection
                PlayListManager.SetDefaultPlayList(string.Empty);
                batch = PlayListManager.LoadPlayList(StringTable.ReadString(548332));
            }

            if (batch == null)
                return;

            // Open only existing connection
            List<Connection> cons = new List<Connection>();
            foreach (ConnectionPlayListItem _pli in batch.List)
            {
                if (_pli.DataSourceID != ConnectionHelper.CurrentDataSource.ID)
                    continue;

                Connection c = ConnectionHelper.FindConnectionById(_pli.ConnectionID, null);

                if (c != null)
                    cons.Add(c);
            }

            // When no item resolves there is nothing to open or to prompt for.
            if (cons.Count == 0)
                return;

            if (!AppConfig.ActionQueueSettings.PlayListConfirmationAtStartup)
            {
                // Without confirmation the resolved connections are wrapped in a new unnamed list,
                // so the loaded list's wait time is not carried over.
                PlayListManager.OpenPlayList(new ConnectionPlayList(String.Empty, cons.ToArray()), false);
                return;
            }

            // Prompt the user if he wants to open this batch
            ConnectionPlayList b = AppServices.Dialogs.ShowInputConnectionPlayList(cons.ToArray());

            // A null result from the prompt means nothing is opened.
            if (b != null)
                PlayListManager.OpenPlayList(b, false);
        }

        /// <summary>
        /// Loads the list under the old name, saves it under the new one, then deletes the old
        /// file. Identical names succeed with no work; an empty name or a list that cannot be
        /// loaded returns false.
        /// </summary>
        public static bool RenamePlayList(string fileName, string newName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(newName))
                return false;

            if (fileName == newName)
                return true;

            try
            {
                ConnectionPlayList batch = LoadPlayList(fileName);

                if (batch == null)
                    return false;

                // When the names differ only in case and a file already answers to the new name,
                // the old name may point to the same file, so deleting it would remove the file
                // just saved.
                bool sameFile = string.Equals(fileName, newName, StringComparison.OrdinalIgnoreCase) && File.Exists(GetPlayListFileName(newName));
                batch.Name = newName;
                // Saving with prompt false asks before overwriting an existing list of the new
                // name; declining keeps the old file and returns false.
                if (SavePlayList(batch, false))
                {
                    if (!sameFile)
                        DeletePlayList(fileName);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                AppServices.Dialogs.ShowError(String.Format(ErrorMessages.UnableToRenameXList, fileName), false);
                ConnectionLogHelper.LogError(e, true);
            }

            return false;
        }

        public static void SaveCurrentPlayList()
        {
            ConnectionSlot[] selected = AppServices.ActivePlayList.SelectedSlots;

            // An empty selection deletes the reserved selection file instead of saving an empty
            // list.
            if (selected.Length == 0)
            {
                DeletePlayList(StringTable.ReadString(548332));
            }
            else
            {
                List<ConnectionPlayListItem> batch = new List<ConnectionPlayListItem>();
                foreach (ConnectionSlot slot in selected)
                {
                    if (slot.Connection == null)
                        continue;

                    // Slots with no connection are dropped; each item keeps its data source,
                    // connection ID, open mode, group and slot index.
                    batch.Add(new ConnectionPlayListItem(slot.Connection.DataSourceID, slot.Connection.ID, slot.OpenConnectionMode, slot.Connection.GroupMain, slot.Index));
                }

                ConnectionPlayList b = new ConnectionPlayList(StringTable.ReadString(548332), batch.ToArray());
                // With prompt true, an existing selection file is overwritten without asking.
                SavePlayList(b, true);
            }
        }

        /// <summary>
        /// Null or unnamed lists are rejected. Confirmation is asked only when prompt is false and
        /// the file exists; with prompt true the file is written directly. Failures show an error,
        /// are logged and return false.
        /// </summary>
        public static bool SavePlayList(ConnectionPlayList batch, bool prompt = true)
        {
            if (null == batch || string.IsNullOrEmpty(batch.Name))
                return false;

            string fileName = GetPlayListFileName(batch.Name);
            try
            {
                if (!prompt) 
                {
                    if (File.Exists(fileName))
                    {
                        if (!AppServices.Dialogs.Confirm(ErrorMessages.ThisPlayListNameAlreadyExistsOverwriteIt, false))
                            return false;
                    }
                }
            
                Serializer.SerializeToFile(fileName, batch);
                return true;
            }
            catch (Exception e)
            {
                AppServices.Dialogs.ShowError(String.Format(ErrorMessages.UnableToSaveXList, batch.Name), false);
                ConnectionLogHelper.LogError(e, true);
            }

            return false;
        }

        /// <summary>
        /// Exports only connections that resolve in the current data source; if none do, an empty
        /// array still goes to the export dialog.
        /// </summary>
        public static void ExportPlayListConnections(ConnectionPlayList batch)
        {
            if (null == batch)
                return;

            List<Connection> cons = new List<Connection>();
            foreach (ConnectionPlayListItem _pli in batch.List)
            {
                if (_pli.DataSourceID != ConnectionHelper.CurrentDataSource.ID)
                    continue;

                Connection c = ConnectionHelper.FindConnectionById(_pli.ConnectionID, null);

                if (c == null)
                    continue;

                cons.Add(c);
            }

            AppServices.Dialogs.ExportConnections(cons.ToArray());
        }

        /// <summary>
        /// The configuration is written and saved only when the value changes, so calling again
        /// with the same name does nothing.
        /// </summary>
        public static void SetDefaultPlayList(string name)
        {
            if (AppConfig.ActionQueueSettings.DefaultPlayList != name)
            {
                AppConfig.ActionQueueSettings.DefaultPlayList = name;
                AppConfig.Save(false);
            }
        }

        private static string GetPlayListFileName(string fileName)
        {
            // Each path is the play list folder plus the name with a fixed table suffix added; the
            // name itself is not checked here.
            return FileUtils.Combine(AppPaths.PlaylistFolder, fileName + StringTable.ReadString(69366));
        }

        private static bool IsCurrentSelectionList(string name)
        {
            // Exact, case-sensitive comparison with the reserved selection name.
            return name == StringTable.ReadString(548332);
        }
    }
}
