/*
 * Exposes the favorite connections through the connection collection interface, passing each call
 * to FavoriteConnections.
 */
namespace App.Connections
{
	#region Using Directives

	using Daldevel.RemoteDesktopManager.Business;

	#endregion

	public class ConnectionListAdapter : IConnectionCollection, INamed
	{
		public Connection[] Connections
		{
			get { return FavoriteConnections.FavoriteConnections2; }
		}

		public string DisplayName
		{
			get { return StringTable.ReadString(555249); }
		}

		public void Add(Connection connection)
		{
			FavoriteConnections.AddFavorite(connection);
		}

		public bool Contains(Connection connection)
		{
			return FavoriteConnections.IsFavorite(connection);
		}

		public bool Remove(Connection connection)
		{
			// Read before removing, so the result tells whether the entry was a user favorite
			// before this call.
			bool removed = FavoriteConnections.IsUserFavorite(connection);
			FavoriteConnections.RemoveFavorite(connection);
			return removed;
		}

		public bool IsAvailable(Connection connection)
		{
			return FavoriteConnections.HasFavoriteFlag(connection);
		}

		public void Update(Connection connection)
		{
			// The favourites are kept by id: an updated entry stays a favourite.
		}
	}
}
