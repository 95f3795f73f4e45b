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
			return FavoriteConnections.IsUserFavorite(connection);
		}

		public bool IsAvailable(Connection connection)
		{
			return FavoriteConnections.HasFavoriteFlag(connection);
		}

		public void Update(Connection connection)
		{
			FavoriteConnections.RemoveFavorite(connection);
		}
	}
}
