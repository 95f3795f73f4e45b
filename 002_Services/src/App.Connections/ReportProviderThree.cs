using System;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The report of the favourite entries.
	/// </summary>
	public class ReportProviderThree : ReportProviderBase
	{
		public override Guid Id
		{
			get { return new Guid("5b0e8f3a-1c2d-4e5f-8a9b-0c1d2e3f4a53"); }
		}

		public override string Name
		{
			get { return "Favourites"; }
		}

		protected override bool Includes(Connection connection)
		{
			return FavoriteConnections.IsFavorite(connection);
		}
	}
}
