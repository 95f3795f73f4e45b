namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Finds the cached copies of an entry that was changed offline.
	/// </summary>
	public class ConnectionIdComparer
	{
		/// <summary>
		/// The changed entry.
		/// </summary>
		public Connection target;

		public bool IsSameConnection(Connection connection)
		{
			return connection != null && target != null && connection.ID == target.ID;
		}

		/// <summary>
		/// The entry itself, or an entry expanded from it (a child of the changed group).
		/// </summary>
		public bool IsSameConnectionAlt(Connection connection)
		{
			if (IsSameConnection(connection))
			{
				return true;
			}

			return connection != null && target != null && connection.Parent != null && connection.Parent.ID == target.ID;
		}
	}
}
