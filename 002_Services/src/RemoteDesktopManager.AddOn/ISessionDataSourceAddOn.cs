using System;
using App.Connections;

namespace RemoteDesktopManager.AddOn
{
	/// <summary>
	/// An add-on that brings a data source: it creates the store (ISessionDataSource) of each data source of its kind.
	/// </summary>
	public interface ISessionDataSourceAddOn : IAddOn
	{
		string Name { get; }

		ImageResource LargeImage { get; }

		ImageResource SmallImage { get; }

		/// <summary>The store of the data source with this id, set up from its saved properties.</summary>
		ISessionDataSource CreateDataSource(Guid dataSourceId, string properties);
	}
}
