using System.Collections.Generic;
using System.Drawing;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using MonoMac.AppKit;
using MonoMac.Foundation;
using NativeBindings;

namespace App.Connections
{
	/// <summary>
	/// The sessions that run in a native view of the program: the SSH and Telnet terminals and the RDP view. Each is
	/// handed the entry's host, port and credentials, connected, and sits in a tab of the session tab bar (MMTabBarView).
	/// Closing the session disconnects the view and removes its tab.
	/// </summary>
	public static class NativeSessions
	{
		#region RDP setting identifiers (FreeRDP)

		private const int ServerPortSetting = 19;
		private const int ServerHostnameSetting = 20;
		private const int UsernameSetting = 21;
		private const int PasswordSetting = 22;
		private const int DomainSetting = 23;
		private const int NlaSecuritySetting = 1090;
		private const int GatewayHostnameSetting = 1986;
		private const int GatewayUsernameSetting = 1987;
		private const int GatewayPasswordSetting = 1988;
		private const int GatewayDomainSetting = 1989;

		#endregion

		private static readonly NSTabView tabView = new NSTabView();
		private static readonly MMTabBarView tabBar = new MMTabBarView();
		private static readonly SessionTabBarDelegate tabBarDelegate = new SessionTabBarDelegate();
		private static readonly List<NativeSession> sessions = new List<NativeSession>();

		static NativeSessions()
		{
			tabBar.TabView = tabView;
			tabBar.Delegate = tabBarDelegate;
		}

		/// <summary>
		/// The tabs of the opened sessions.
		/// </summary>
		public static NSTabView TabView
		{
			get { return tabView; }
		}

		/// <summary>
		/// The opened sessions, in the order of their tabs.
		/// </summary>
		public static NativeSession[] Sessions
		{
			get
			{
				lock (sessions)
				{
					return sessions.ToArray();
				}
			}
		}

		public static bool HasNativeView(ConnectionType connectionType)
		{
			return connectionType == ConnectionType.SSHShell || connectionType == ConnectionType.Telnet || connectionType == ConnectionType.RDPConfigured;
		}

		/// <summary>
		/// Creates the view of the entry's kind, hands it the entry's settings, connects it and puts it in a new tab.
		/// </summary>
		public static NativeSession Open(Connection connection)
		{
			NativeSession session = new NativeSession(connection);
			switch (connection.ConnectionType)
			{
				case ConnectionType.SSHShell:
					SshTerminal sshTerminal = new SshTerminal();
					session.Events = new SshEvents(session);
					sshTerminal.SetEventDelegate((SshTerminalEvent)session.Events);
					session.Terminal = sshTerminal;
					break;
				case ConnectionType.Telnet:
					TelnetTerminal telnetTerminal = new TelnetTerminal();
					session.Events = new TelnetEvents(session);
					telnetTerminal.SetEventDelegate((TelnetTerminalEvent)session.Events);
					session.Terminal = telnetTerminal;
					break;
				default:
					session.Rdp = OpenRdp(connection, session);
					break;
			}

			if (session.Terminal != null)
			{
				ConfigureTerminal(session.Terminal, connection);
				session.Terminal.Connect();
			}

			session.Tab = new NSTabViewItem(new SessionTabItem(connection.NameExpanded));
			session.Tab.Label = connection.NameExpanded;
			session.Tab.View = session.Terminal as NSView ?? session.RdpClipView;
			tabView.Add(session.Tab);
			tabView.Select(session.Tab);
			lock (sessions)
			{
				sessions.Add(session);
			}

			return session;
		}

		private static void ConfigureTerminal(IDaldevelTerminal terminal, Connection connection)
		{
			int defaultPort = connection.ConnectionType == ConnectionType.Telnet ? 23 : 22;
			terminal.HostName = connection.Host;
			terminal.Port = connection.Putty.Port > 0 ? connection.Putty.Port : (connection.HostPort > 0 ? connection.HostPort : defaultPort);
			string userName = ConnectionHelper.GetUserName(connection, true);
			if (!string.IsNullOrEmpty(userName))
			{
				terminal.UserName = userName;
			}

			string password = ConnectionHelper.GetPassword(connection, true);
			if (!string.IsNullOrEmpty(password))
			{
				terminal.SetPassword(password);
			}
		}

		private static MRDPViewController OpenRdp(Connection connection, NativeSession session)
		{
			MRDPViewController controller = new MRDPViewController();
			session.Events = new RdpEvents(session);
			controller.Delegate = (MRDPViewControllerDelegate)session.Events;
			SetString(controller, ServerHostnameSetting, connection.Host);
			controller.SetIntegerSetting(ServerPortSetting, connection.HostPort > 0 ? connection.HostPort : 3389);
			SetString(controller, UsernameSetting, ConnectionHelper.GetUserName(connection, true));
			SetString(controller, DomainSetting, ConnectionHelper.GetDomain(connection, true));
			SetString(controller, PasswordSetting, ConnectionHelper.GetPassword(connection, true));
			controller.SetBooleanSetting(NlaSecuritySetting, connection.RDP.NetworkLevelAuthentication);
			if (!string.IsNullOrEmpty(connection.RDP.GatewayHostname))
			{
				SetString(controller, GatewayHostnameSetting, connection.RDP.GatewayHostname);
				SetString(controller, GatewayUsernameSetting, connection.RDP.GatewayUserName);
				SetString(controller, GatewayDomainSetting, connection.RDP.GatewayDomain);
				SetString(controller, GatewayPasswordSetting, connection.RDP.GatewayPassword);
			}

			// The session view sits centred in its clip view.
			session.RdpClipView = new MRDPCenteringClipView(new RectangleF(0, 0, 1024, 768));
			controller.Configure();
			controller.Start();
			session.RdpClipView.DocumentView = controller.RDPView;
			session.RdpClipView.CenterView();
			return controller;
		}

		private static void SetString(MRDPViewController controller, int identifier, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				controller.SetStringSetting(identifier, value);
			}
		}

		/// <summary>
		/// A session opened in a native view: closing it disconnects the view and removes its tab.
		/// </summary>
		public sealed class NativeSession : ConnectionLaunchInfo
		{
			public NativeSession(Connection connection)
				: base(connection, null)
			{
			}

			/// <summary>
			/// The terminal of an SSH or Telnet session.
			/// </summary>
			public IDaldevelTerminal Terminal { get; internal set; }

			/// <summary>
			/// The controller of an RDP session.
			/// </summary>
			public MRDPViewController Rdp { get; internal set; }

			public MRDPCenteringClipView RdpClipView { get; internal set; }

			public NSTabViewItem Tab { get; internal set; }

			/// <summary>
			/// The object the native view reports its events to (kept alive with the session).
			/// </summary>
			public NSObject Events { get; internal set; }

			/// <summary>
			/// The last status the view reported.
			/// </summary>
			public SessionStatus Status { get; internal set; } = SessionStatus.Disconnected;

			public override void Close()
			{
				if (!IsClosed)
				{
					if (Terminal != null)
					{
						Terminal.Disconnect();
					}
					else if (Rdp != null)
					{
						Rdp.Stop();
					}

					tabView.Remove(Tab);
					lock (sessions)
					{
						sessions.Remove(this);
					}
				}

				base.Close();
			}

			internal void Report(SessionStatus status, string message)
			{
				Status = status;
				ConsoleInteraction.WriteMessage(string.Format("Session \"{0}\": {1}", Connection.NameExpanded, message));
			}
		}

		#region Native events

		private sealed class SshEvents : SshTerminalEvent
		{
			private readonly NativeSession session;

			public SshEvents(NativeSession session)
			{
				this.session = session;
			}

			public override void Connected()
			{
				session.Report(SessionStatus.Connected, "connected");
			}

			public override void Disconnected()
			{
				session.Report(SessionStatus.Disconnected, "disconnected");
			}

			public override void Error(int code)
			{
				session.Report(session.Status, ConnectionHelpers.GetSshErrorMessage((SshTerminalConnectionEventCode)code, "error " + code));
			}

			public override void ServerMismatch(string fingerPrint)
			{
				session.Report(session.Status, "the server's key does not match the known one: " + fingerPrint);
			}
		}

		private sealed class TelnetEvents : TelnetTerminalEvent
		{
			private readonly NativeSession session;

			public TelnetEvents(NativeSession session)
			{
				this.session = session;
			}

			public override void Connected()
			{
				session.Report(SessionStatus.Connected, "connected");
			}

			public override void Disconnected()
			{
				session.Report(SessionStatus.Disconnected, "disconnected");
			}

			public override void Error(int code)
			{
				session.Report(session.Status, "error " + code);
			}
		}

		private sealed class RdpEvents : MRDPViewControllerDelegate
		{
			private readonly NativeSession session;

			public RdpEvents(NativeSession session)
			{
				this.session = session;
			}

			public override void DidConnect()
			{
				session.Report(SessionStatus.Connected, "connected");
			}

			public override void DidError(NSNumber code)
			{
				session.Report(session.Status, "error " + code);
			}

			public override void DidFailToConnect(NSNumber connectErrorCode)
			{
				session.Report(SessionStatus.Disconnected, "failed to connect: " + session.Rdp.GetErrorInfo(connectErrorCode.IntValue));
			}

			public override void WillRestart()
			{
				session.Report(session.Status, "restarting");
			}

			public override bool ValidateCertificate(ServerCertificate certificate)
			{
				return AcceptCertificate();
			}

			public override bool ValidateX509Certificate(NativeBindings.X509Certificate certificate)
			{
				return AcceptCertificate();
			}

			private bool AcceptCertificate()
			{
				return AppServices.Dialogs.Confirm(string.Format("The certificate of \"{0}\" cannot be verified. Connect anyway?", session.Connection.Host), false);
			}
		}

		/// <summary>
		/// What the tab bar shows of a session's tab.
		/// </summary>
		private sealed class SessionTabItem : MMTabBarItem
		{
			private readonly string title;

			public SessionTabItem(string title)
			{
				this.title = title;
			}

			public override NSString Title
			{
				get { return new NSString(title ?? string.Empty); }
				set { }
			}

			public override bool HasCloseButton
			{
				get { return true; }
				set { }
			}
		}

		/// <summary>
		/// Closing a session's tab closes the session.
		/// </summary>
		private sealed class SessionTabBarDelegate : MMTabBarViewDelegate
		{
			public override bool ShouldCloseTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
			{
				return true;
			}

			public override void DidCloseTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
			{
				NativeSession closed;
				lock (sessions)
				{
					closed = sessions.Find(session => session.Tab == tabViewItem);
				}

				if (closed != null)
				{
					closed.Close();
				}
			}
		}

		#endregion
	}
}
