using System;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Rebex.Net;

namespace App.Connections
{
	/// <summary>
	/// Loads the SSH private key of an entry: from its file when one is named, else from the key data kept in the entry.
	/// Types the macros of an entry in typing mode: through its opened RDP view rather than as keystrokes of the system.
	/// </summary>
	public static class KeyLoader
	{
		/// <summary>
		/// The key, or null (the error is logged) when it cannot be read or the pass phrase is wrong.
		/// </summary>
		public static SshPrivateKey LoadPrivateKey(string fileName, string privateKeyData, string passPhrase)
		{
			try
			{
				if (!string.IsNullOrEmpty(fileName))
				{
					return new SshPrivateKey(fileName, passPhrase);
				}

				return new SshPrivateKey(Encoding.UTF8.GetBytes(privateKeyData ?? string.Empty), passPhrase);
			}
			catch (Exception ex)
			{
				AppServices.ErrorLogger.LogError(ex);
				return null;
			}
		}

		/// <summary>
		/// True when the entry is opened in an RDP view, which types the macro into its session itself.
		/// </summary>
		public static bool SupportsTypingMode(Connection connection)
		{
			return GetTypingSession(connection) != null;
		}

		/// <summary>
		/// Types the macros into the entry's RDP session.
		/// </summary>
		public static void SendMacroInTypingMode(Connection connection, string[] macros)
		{
			NativeSessions.NativeSession session = GetTypingSession(connection);
			foreach (string macro in macros)
			{
				session.Rdp.SendKeystrokes(macro);
			}
		}

		private static NativeSessions.NativeSession GetTypingSession(Connection connection)
		{
			return connection == null ? null : NativeSessions.Sessions.FirstOrDefault(session => session.Rdp != null && !session.IsClosed && session.Connection.ID == connection.ID);
		}
	}
}
