using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// A kind of entry notification that concerns the entries of the current data source that match its rule.
	/// </summary>
	public abstract class NotificationDescriptorBase : IDescriptor
	{
		public abstract string ID { get; }

		public virtual bool IsIgnorable
		{
			get { return true; }
		}

		/// <summary>Where an entry of this notification is saved when it is edited and moved.</summary>
		protected virtual ConnectionDataSourceDestination Destination
		{
			get { return ConnectionDataSourceDestination.Default; }
		}

		protected abstract bool Matches(Connection connection);

		public ConnectionReference[] FindConnections()
		{
			return ConnectionHelper.AllConnections.Where(c => c != null && Matches(c))
				.Select(c => new ConnectionReference { ConnectionID = c.ID, DescriptorID = ID, SourceDestination = Destination })
				.ToArray();
		}

		public bool Supports(ConnectionReference reference)
		{
			return reference != null && reference.DescriptorID == ID && Matches(ConnectionHelper.FindConnectionById(reference.ConnectionID, null));
		}
	}
}
