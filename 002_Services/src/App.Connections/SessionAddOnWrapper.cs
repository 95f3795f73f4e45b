using System;
using System.Diagnostics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The session type brought by a session add-on: entries of type AddOn whose sub type is the add-on's ID.
	/// An entry opens in the add-on's outside program; the add-on's parameters are the entry's add-on settings with the
	/// entry's host and credentials set through the add-on's own Set... methods.
	/// </summary>
	public class SessionAddOnWrapper : ConnectionAddOnEntry
	{
		public SessionAddOnWrapper(BaseSessionAddOn3 sessionAddOn)
			: base(ConnectionType.AddOn, sessionAddOn == null ? string.Empty : sessionAddOn.AddOnID.ToString())
		{
			if (sessionAddOn == null)
			{
				throw new ArgumentNullException("sessionAddOn");
			}

			SessionAddOn = sessionAddOn;
		}

		public BaseSessionAddOn3 SessionAddOn { get; private set; }

		public override ConnectionHandler CreateHandler(Connection connection, OpenConnectionMode mode)
		{
			return SessionAddOn.SupportExternal ? new AddOnConnectionHandler(this) : null;
		}

		private string BuildParameters(Connection connection)
		{
			string parameters = SessionAddOn.SetHost(connection.AddOnParameters ?? string.Empty, connection.Host);
			parameters = SessionAddOn.SetDomain(parameters, connection.HostDomain);
			parameters = SessionAddOn.SetUserName(parameters, connection.HostUserName);
			parameters = SessionAddOn.SetPassword(parameters, connection.HostPassword);
			return parameters;
		}

		/// <summary>Opens an entry in the add-on's outside program.</summary>
		private sealed class AddOnConnectionHandler : ConnectionHandler
		{
			private readonly SessionAddOnWrapper wrapper;

			public AddOnConnectionHandler(SessionAddOnWrapper wrapper)
			{
				this.wrapper = wrapper;
			}

			public override ConnectionLaunchInfo Connect(Connection connection, OpenConnectionMode mode)
			{
				if (connection == null)
				{
					return null;
				}

				Process process = wrapper.SessionAddOn.ConnectExternal(wrapper.BuildParameters(connection));
				return process == null ? null : new ProcessLaunchResult(connection, process);
			}
		}
	}
}
