namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One step of the entry upgrades (ConnectionVersionManager applies the steps above the data source's data version).
	/// This base changes nothing.
	/// </summary>
	public class UpgradeRule
	{
		/// <summary>
		/// Upgrades one entry; true when it was changed.
		/// </summary>
		public virtual bool Upgrade(Connection c)
		{
			return false;
		}

		/// <summary>
		/// Upgrades the entries; true when any of them was changed.
		/// </summary>
		public virtual bool Upgrade(Connection[] connections)
		{
			if (connections == null)
			{
				return false;
			}

			bool changed = false;
			foreach (Connection connection in connections)
			{
				if (connection != null && Upgrade(connection))
				{
					changed = true;
				}
			}

			return changed;
		}
	}
}
