using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// A type of session the application can open (built in, or brought by a session add-on): it gives the handler
	/// that opens an entry of its type. ConnectionLabels finds it by <see cref="ConnectionType"/> and <see cref="ConnectionSubType"/>.
	/// </summary>
	public abstract class ConnectionAddOnEntry : ConnectionData
	{
		protected ConnectionAddOnEntry(ConnectionType connectionType, string connectionSubType)
			: base(connectionType, connectionSubType ?? string.Empty)
		{
		}

		/// <summary>Raised by <see cref="RaiseSupportPrivateKeyEvent"/> for an entry whose private key is to be processed.</summary>
		public event Action<Connection> PrivateKeyConnectionProcessing;

		public virtual ConnectionType ConnectionType
		{
			get { return TypeValue is ConnectionType ? (ConnectionType)TypeValue : default(ConnectionType); }
		}

		/// <summary>The sub type of the entries of this type (for an add-on, its ID); empty for any sub type.</summary>
		public virtual string ConnectionSubType
		{
			get { return Id ?? string.Empty; }
		}

		/// <summary>Entries of this type can log on with a private key.</summary>
		public virtual bool SupportPrivateKey
		{
			get { return false; }
		}

		/// <summary>Gives the handler that opens <paramref name="connection"/>; null when this type cannot open it.</summary>
		public virtual ConnectionHandler CreateHandler(Connection connection, OpenConnectionMode mode)
		{
			return null;
		}

		/// <summary>Gives the entry to open in place of <paramref name="connection"/> for its private key; the entry itself by default.</summary>
		public virtual Connection GetPrivateKeyConnection(Connection connection)
		{
			return connection;
		}

		public void RaiseSupportPrivateKeyEvent(Connection connection)
		{
			Action<Connection> handler = PrivateKeyConnectionProcessing;
			if (handler != null)
			{
				handler(connection);
			}
		}
	}
}
