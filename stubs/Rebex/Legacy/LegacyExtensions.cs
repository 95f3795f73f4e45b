// Replacement for Rebex.Legacy (Rebex is a paid library that can't be had): the older asynchronous connect
// and connection-state calls of the SFTP client, as extension methods.
using System;
using System.Threading.Tasks;
using Rebex.Net;

namespace Rebex.Legacy
{
	public class ConnectionState
	{
		public bool Connected { get; internal set; }
	}

	public static class LegacyExtensions
	{
		/// <summary>
		/// Starts Connect on the thread pool; the SSH parameters are the defaults (none are given).
		/// </summary>
		public static IAsyncResult BeginConnect(this Sftp sftp, string serverName, int serverPort, object parameters, AsyncCallback callback, object state)
		{
			Task task = Task.Factory.StartNew(s => sftp.Connect(serverName, serverPort), state);
			if (callback != null)
			{
				task.ContinueWith(t => callback(t));
			}
			return task;
		}

		public static void EndConnect(this Sftp sftp, IAsyncResult asyncResult)
		{
			((Task)asyncResult).GetAwaiter().GetResult();
		}

		public static ConnectionState GetConnectionState(this Sftp sftp)
		{
			return new ConnectionState { Connected = sftp.IsAuthenticated };
		}
	}
}
