using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The object the IPC server publishes (one per call): hands each request to the program's proxy host.
	/// </summary>
	public class RemoteDesktopManagerListener : MarshalByRefObject, IRemoteDesktopManagerProxy
	{
		private readonly IpcProxyHost host = new IpcProxyHost();

		public void Open()
		{
			host.Open();
		}

		public void Open(string[] parameters)
		{
			host.Open(parameters ?? new string[0]);
		}

		public void CloseConnections(string[] parameters)
		{
			host.CloseConnections(parameters ?? new string[0]);
		}

		public void RefreshConnections()
		{
			host.RefreshConnections();
		}

		public void RefreshDataSources()
		{
			host.RefreshDataSources();
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
