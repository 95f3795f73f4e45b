using System;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// A session opened for an entry: what opened it (the entry, the data source), the process it runs in
	/// when it is an outside program, and how long it was active. The opened-session tracker follows it.
	/// </summary>
	public class ConnectionLaunchInfo
	{
		private readonly DateTime startTime = DateTime.Now;

		public ConnectionLaunchInfo()
		{
			ID = Guid.NewGuid();
		}

		public ConnectionLaunchInfo(Connection connection, Process process)
			: this()
		{
			Connection = connection;
			Process = process;
			if (connection != null)
			{
				DataSourceID = connection.DataSourceID;
			}
		}

		/// <summary>
		/// ID of the session (the ID of its activity-log row).
		/// </summary>
		public Guid ID { get; set; }

		public Connection Connection { get; set; }

		public Guid DataSourceID { get; set; }

		public ConnectionType ConnectionType
		{
			get { return Connection == null ? default(ConnectionType) : Connection.ConnectionType; }
		}

		public string ConnectionSubType
		{
			get { return Connection == null ? string.Empty : Connection.ConnectionSubType; }
		}

		/// <summary>
		/// The outside program the session runs in (null for embedded sessions).
		/// </summary>
		public Process Process { get; set; }

		/// <summary>
		/// The session ended with its process (the tracker closes it then).
		/// </summary>
		public virtual bool ProcessEnd
		{
			get
			{
				if (IsClosed)
				{
					return true;
				}

				try
				{
					return Process != null && Process.HasExited;
				}
				catch (InvalidOperationException)
				{
					return true;
				}
			}
		}

		public bool IsClosed { get; private set; }

		/// <summary>
		/// Seconds the session has been open.
		/// </summary>
		public int ActiveTime
		{
			get { return (int)(DateTime.Now - startTime).TotalSeconds; }
		}

		/// <summary>
		/// Ends the session: stops its process.
		/// </summary>
		public virtual void Close()
		{
			IsClosed = true;
			try
			{
				if (Process != null && !Process.HasExited)
				{
					Process.CloseMainWindow();
					if (!Process.WaitForExit(2000))
					{
						Process.Kill();
					}
				}
			}
			catch (InvalidOperationException)
			{
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
			}
		}

		/// <summary>
		/// Ends the session and its VPN.
		/// </summary>
		public virtual void CloseConnection()
		{
			Close();
		}
	}
}
