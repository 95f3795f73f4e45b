/*
 * Exposes connection commands as a named service by forwarding each call to static helpers: key
 * strings go to KeySender, macros and the Enter refresh go to TypingMacros, and the display name
 * comes from StringTable.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class ConnectionProxy : IConnectionCommands, INamed
    {
        public string DisplayName
        {
            get { return StringTable.ReadString(560678); }
        }

        public void OpenByName(string keys)
        {
            KeySender.SendKeys(keys);
        }

        public void OpenConnection(string macro, int initialDelay, int keyDelay, Connection connection, bool sendEnter)
        {
            TypingMacros.RunMacro(macro, initialDelay, keyDelay, connection, sendEnter);
        }

        public void Refresh()
        {
            TypingMacros.SendEnter();
        }
    }
}
