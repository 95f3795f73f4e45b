// Replacement for Rebex.Net.Sftp (Rebex is a paid library that can't be had): an SFTP client handing on to SSH.NET.
// Connect checks that the server (or the proxy) answers; Login opens the SSH session and the SFTP channel.
// TransferType, MaxDownloadSpeed and MaxUploadSpeed are kept but not applied: SSH.NET transfers binary, unthrottled.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Rebex.Net
{
	public enum SftpState
	{
		Disconnected,
		Ready
	}

	public enum SftpTransferType
	{
		Binary,
		Ascii
	}

	[Flags]
	public enum SftpOptions
	{
		None = 0,
		UseLargeBuffers = 1
	}

	public delegate void SftpTransferProgressEventHandler(object sender, EventArgs e);

	public delegate void SftpStateChangedEventHandler(object sender, EventArgs e);

	public delegate void SftpBatchTransferProgressEventHandler(object sender, EventArgs e);

	public delegate void SftpBatchTransferProblemDetectedEventHandler(object sender, EventArgs e);

	[Serializable]
	public class SftpException : Exception
	{
		public SftpException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class Sftp
	{
		private SftpClient client;
		private string serverName;
		private int serverPort;
		private SftpState state;

		public Sftp()
		{
			Timeout = 60000;
		}

		public event SftpTransferProgressEventHandler TransferProgress;

		public event SftpStateChangedEventHandler StateChanged;

		public event SftpBatchTransferProgressEventHandler BatchTransferProgress;

		public event SftpBatchTransferProblemDetectedEventHandler BatchTransferProblemDetected;

		/// <summary>Raised for each keyboard-interactive prompt of the server.</summary>
		public event EventHandler<SshAuthenticationRequestEventArgs> AuthenticationRequest;

		public SftpState State
		{
			get { return state; }
		}

		public bool IsAuthenticated
		{
			get { return client != null && client.IsConnected; }
		}

		public SftpTransferType TransferType { get; set; }

		public int MaxDownloadSpeed { get; set; }

		public int MaxUploadSpeed { get; set; }

		public SftpOptions Options { get; set; }

		public int Timeout { get; set; }

		public Proxy Proxy { get; set; }

		/// <summary>
		/// Checks that the server, or the proxy when one is set, answers on its port.
		/// </summary>
		public void Connect(string serverName, int serverPort)
		{
			Proxy proxy = GetProxy(serverName);
			string host = proxy == null ? serverName : proxy.Host;
			int port = proxy == null ? serverPort : proxy.Port;
			try
			{
				using (TcpClient probe = new TcpClient())
				{
					if (!probe.ConnectAsync(host, port).Wait(Timeout))
					{
						throw new TimeoutException(string.Format("Connection to {0}:{1} timed out.", host, port));
					}
				}
			}
			catch (Exception ex)
			{
				Exception inner = ex is AggregateException ? ex.InnerException : ex;
				throw new SftpException(inner.Message, inner);
			}

			this.serverName = serverName;
			this.serverPort = serverPort;
			SetState(SftpState.Ready);
		}

		public void Login(string userName, string password)
		{
			Login(userName, password, null);
		}

		public void Login(string userName, string password, SshPrivateKey privateKey)
		{
			if (serverName == null)
			{
				throw new SftpException("Not connected.", null);
			}

			AuthenticationMethod[] methods;
			if (privateKey != null)
			{
				methods = new AuthenticationMethod[] { new PrivateKeyAuthenticationMethod(userName, privateKey.KeyFile) };
			}
			else
			{
				KeyboardInteractiveAuthenticationMethod interactive = new KeyboardInteractiveAuthenticationMethod(userName);
				interactive.AuthenticationPrompt += (sender, e) => OnPrompt(e, password);
				methods = new AuthenticationMethod[] { new PasswordAuthenticationMethod(userName, password ?? string.Empty), interactive };
			}

			Proxy proxy = GetProxy(serverName);
			ConnectionInfo info = proxy == null
				? new ConnectionInfo(serverName, serverPort, userName, methods)
				: new ConnectionInfo(serverName, serverPort, userName, proxy.SshProxyType, proxy.Host, proxy.Port, proxy.UserName, proxy.Password, methods);
			info.Timeout = TimeSpan.FromMilliseconds(Timeout);

			SftpClient sftpClient = new SftpClient(info);
			sftpClient.OperationTimeout = TimeSpan.FromMilliseconds(Timeout);
			if ((Options & SftpOptions.UseLargeBuffers) != 0)
			{
				sftpClient.BufferSize = 256 * 1024;
			}

			try
			{
				sftpClient.Connect();
			}
			catch (Exception ex)
			{
				sftpClient.Dispose();
				throw new SftpException(ex.Message, ex);
			}

			if (client != null)
			{
				client.Dispose();
			}
			client = sftpClient;
		}

		public void ChangeDirectory(string remotePath)
		{
			Run(() => Client.ChangeDirectory(remotePath));
		}

		public bool FileExists(string remotePath)
		{
			bool exists = false;
			Run(() => exists = Client.Exists(remotePath) && !Client.Get(remotePath).IsDirectory);
			return exists;
		}

		public Stream GetDownloadStream(string remotePath)
		{
			Stream stream = null;
			Run(() => stream = Client.OpenRead(remotePath));
			return stream;
		}

		/// <summary>
		/// Uploads the rest of the stream to the remote file, replacing it; returns the number of bytes sent.
		/// </summary>
		public long PutFile(Stream sourceStream, string remotePath)
		{
			long sent = 0;
			Run(() => Client.UploadFile(sourceStream, remotePath, true, bytes => sent = (long)bytes));
			if (TransferProgress != null)
			{
				TransferProgress(this, EventArgs.Empty);
			}
			return sent;
		}

		private SftpClient Client
		{
			get
			{
				if (client == null || !client.IsConnected)
				{
					throw new SftpException("Not connected.", null);
				}
				return client;
			}
		}

		private Proxy GetProxy(string host)
		{
			if (Proxy == null || Proxy.ProxyType == ProxyType.None)
			{
				return null;
			}

			IPAddress address;
			bool local = host == "localhost" || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
			return Proxy.BypassOnLocal && local ? null : Proxy;
		}

		private void OnPrompt(AuthenticationPromptEventArgs e, string password)
		{
			SshAuthenticationRequestEventArgs args = new SshAuthenticationRequestEventArgs(e);
			foreach (SshAuthenticationRequestItem item in args.Prompts)
			{
				if (!item.Echo && !string.IsNullOrEmpty(password))
				{
					item.Response = password;
				}
			}

			if (AuthenticationRequest != null)
			{
				AuthenticationRequest(this, args);
			}
		}

		private static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (SshException ex)
			{
				throw new SftpException(ex.Message, ex);
			}
		}

		private void SetState(SftpState newState)
		{
			if (state == newState)
			{
				return;
			}
			state = newState;
			if (StateChanged != null)
			{
				StateChanged(this, EventArgs.Empty);
			}
		}
	}
}
