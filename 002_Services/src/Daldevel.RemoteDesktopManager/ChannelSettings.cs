using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using App.Connections;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The IPC channel between a second start of the program and the running one (.NET Remoting over IPC):
	/// the running instance publishes a RemoteDesktopManagerListener at Url; a second start reaches it as an
	/// IRemoteDesktopManagerProxy and hands it its command line.
	/// </summary>
	public static class ChannelSettings
	{
		private static readonly object syncRoot = new object();
		private static IpcClientChannel clientChannel;

		/// <summary>
		/// Name of the IPC port of the running instance (one per user and instance).
		/// </summary>
		public static string ChannelServerName
		{
			get { return "RemoteDesktopManager-" + Sanitize(Environment.UserName) + InstanceSuffix; }
		}

		/// <summary>
		/// Name of the channel a second start uses to reach the running instance.
		/// </summary>
		public static string ChannelClientName
		{
			get { return ChannelServerName + "-client"; }
		}

		/// <summary>
		/// Object URI under which the proxy is published.
		/// </summary>
		public static string ChannelServerPath
		{
			get { return "RemoteDesktopManagerProxy"; }
		}

		public static string Url
		{
			get { return "ipc://" + ChannelServerName + "/" + ChannelServerPath; }
		}

		/// <summary>
		/// Takes the command line of a second start and hands it over the channel to the running instance:
		/// its arguments when there are some, else a request to come forward.
		/// </summary>
		public static void Parse(string[] args)
		{
			IRemoteDesktopManagerProxy proxy = CreateProxy();
			if (args == null || args.Length == 0)
			{
				proxy.Open();
			}
			else
			{
				proxy.Open(args);
			}
		}

		/// <summary>
		/// A client proxy of the running instance.
		/// </summary>
		public static IRemoteDesktopManagerProxy CreateProxy()
		{
			lock (syncRoot)
			{
				if (clientChannel == null && !IpcProxyHost.IsStarted)
				{
					try
					{
						Hashtable properties = new Hashtable();
						properties["name"] = ChannelClientName;
						IpcClientChannel channel = new IpcClientChannel(properties, null);
						ChannelServices.RegisterChannel(channel, false);
						clientChannel = channel;
					}
					catch (RemotingException ex)
					{
						// A client channel of the ipc scheme is already registered: it serves this proxy too.
						ConnectionLogHelper.WriteDebugLog("IPC client channel: " + ex.Message, DebugLevel.Debug, false);
					}
				}
			}

			return (IRemoteDesktopManagerProxy)Activator.GetObject(typeof(IRemoteDesktopManagerProxy), Url);
		}

		private static string InstanceSuffix
		{
			get
			{
				string instance = ProcessProvider.InstanceName;
				return string.IsNullOrEmpty(instance) ? string.Empty : "-" + Sanitize(instance);
			}
		}

		private static string Sanitize(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "user";
			}

			char[] chars = value.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (!char.IsLetterOrDigit(chars[i]) && chars[i] != '-' && chars[i] != '_')
				{
					chars[i] = '_';
				}
			}

			return new string(chars);
		}
	}
}
