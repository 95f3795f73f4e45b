/*
 * Offers the play list operations through IPlayListStore and INamed by forwarding each call to the
 * static PlayListManager, so every instance shares the same files and keeps no state of its own.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class PlayListStore : IPlayListStore, INamed
    {
        public PlayListStore()
        {
        }

        public string DisplayName
        {
            get { return StringTable.ReadString(548353); }
        }

        public void DeletePlayList(string name)
        {
            PlayListManager.DeletePlayList(name);
        }

        public ConnectionPlayList ResolvePlayList(ConnectionPlayList batch)
        {
            return PlayListManager.ResolvePlayList(batch);
        }

        public ConnectionPlayList[] LoadAllPlayLists()
        {
            return PlayListManager.LoadAllPlayLists();
        }

        public bool SavePlayList(ConnectionPlayList batch, bool prompt = true)
        {
            return PlayListManager.SavePlayList(batch, prompt);
        }
    }
}
