using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Base of the handlers of one family of entry types (folders, data entries): the types of the family,
	/// and what an entry of the family shows.
	/// </summary>
	public abstract class ConnectionTypeBase<TConnectionType, TDescriptor>
	{
		public abstract ConnectionAccessRight[] Types { get; }

		public abstract string DisplayName { get; }

		/// <summary>The types of the family (<see cref="CatalogBase{TConnectionType, THandler}.Handlers"/>).</summary>
		public TDescriptor[] Handlers
		{
			get { return Types.OfType<TDescriptor>().ToArray(); }
		}

		public abstract TDescriptor GetDescriptor(TConnectionType connectionType, string name);

		public abstract string GetName(Connection connection);

		public abstract string GetConnectionString(Connection connection, bool expand = true);

		public abstract string GetDisplayText(Connection connection, bool expand = true);

		public abstract string GetDetails(Connection connection, bool expand = true);

		public abstract string GetPassword(Connection connection);

		public virtual int GetImageIndex(Connection connection)
		{
			return 0;
		}

		public virtual void SetName(Connection connection, string value)
		{
			connection.Name = value;
		}

		public virtual void SetPath(Connection connection, string path)
		{
			connection.Group = path;
		}

		public virtual bool IsValidForGroup(Connection connection, string group)
		{
			return true;
		}

		public virtual void SetDescription(Connection connection, string description)
		{
			connection.Description = description;
		}

		public virtual void SetTitle(Connection connection, string value)
		{
			connection.Name = value;
		}
	}
}
