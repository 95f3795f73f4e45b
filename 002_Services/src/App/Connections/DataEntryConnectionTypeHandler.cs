using System;
using System.Data.SQLite;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Holds no state of its own: every member passes straight through to ConnectionRegistry, so
	/// null or unknown input gets whatever handling the registry gives it.
	/// </summary>
	public class DataEntryConnectionTypeHandler : ConnectionTypeBase<DataEntryConnectionType, DataEntryConnectionTypeDescriptor>, IDataEntryTypeProvider, INamed, CatalogBase<DataEntryConnectionType, DataEntryConnectionTypeDescriptor>, IConnectionTypeMarker
	{
		public DataEntryConnectionTypeHandler()
		{
		}

		public override ConnectionAccessRight[] Types
		{
			get { return ConnectionRegistry.ConnectionTypeDescriptors; }
		}
		
		public override String DisplayName
		{
			get { return StringTable.ReadString(43254); }
		}
		
		public LoginTemplate[] Fields
		{
			get { return ConnectionRegistry.LoginTemplates; }
		}
		
		public Connection CreateConnection(LoginTemplate template)
		{
			return ConnectionRegistry.CreateConnection(template);
		}
		
		public override DataEntryConnectionTypeDescriptor GetDescriptor(DataEntryConnectionType connectionType, string name)
		{
			return ConnectionRegistry.FindConnectionTypeDescriptor(connectionType, name);
		}
		
		public ConnectionDisplayMode GetDisplayMode(ConnectionDisplayMode mode)
		{
			return ConnectionRegistry.NormalizeDisplayMode(mode);
		}
		
		public ClipboardAction[] GetEntries(Connection connection)
		{
			return ConnectionRegistry.GetClipboardActions(connection);
		}

		public override String GetName(Connection connection)
		{
			return ConnectionRegistry.GetHost(connection);
		}
		/// <summary>
		/// The expand flag is not passed on, so both values of it give the same result. The same
		/// holds for GetDisplayText and GetDetails.
		/// </summary>
		public override String GetConnectionString(Connection connection, bool expand = true)
		{
			return ConnectionRegistry.GetDomain(connection);
		}

		public override String GetDisplayText(Connection connection, bool expand = true)
		{
			return ConnectionRegistry.GetPassword(connection);
		}

		public override int GetImageIndex(Connection connection)
		{
			return ConnectionRegistry.GetPort(connection);
		}
		
		public override String GetDetails(Connection connection, bool expand = true)
		{
			return ConnectionRegistry.GetUserName(connection);
		}
		
		public override String GetPassword(Connection connection)
		{
			return ConnectionRegistry.GetDisplayHost(connection);
		}
		
		public String GetValue(DataEntryConnectionType connectionType, string name)
		{
			return ConnectionRegistry.GetConnectionTypeLabel(connectionType, name);
		}
		
		public void SetHost(Connection connection, string value)
		{
			ConnectionRegistry.SetNote(connection, value);
		}
		
		public void SetUser(Connection connection, string value)
		{
			ConnectionRegistry.SetFormattedNote(connection, value);
		}
		
		public void SetDomain(Connection connection, string value)
		{
			ConnectionRegistry.SetHostNote(connection, value);
		}
		
		public void SetPort(Connection connection, string value)
		{
			ConnectionRegistry.SetDomainNote(connection, value);
		}
		
		public void SetTag(Connection connection, string value)
		{
			ConnectionRegistry.SetUserNameNote(connection, value);
		}
		
		/// <summary>
		/// Argument order is kept as given: source first, then the target connection, then the
		/// destination.
		/// </summary>
		public void CopyCredentials(Connection source, Connection connection, CredentialRepositoryDestination destination)
		{
			ConnectionRegistry.AddCredentialRepositoryNote(source, connection, destination);
		}

		public void SetNote(Connection connection, string value)
		{
			ConnectionRegistry.SetEmailNote(connection, value);
		}
		
		public void SetOwner(Connection connection, string value)
		{
			ConnectionRegistry.SetWebNote(connection, value);
		}
		
		/// <summary>
		/// Clears through ConnectionRegistry.ClearNote alone. None of the setters above are called.
		/// </summary>
		public void Reset(Connection connection)
		{
			ConnectionRegistry.ClearNote(connection);
		}
	}
}
