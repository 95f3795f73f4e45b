using System;

namespace RemoteDesktopManager.AddOn
{
	/// <summary>
	/// The store of a data source brought by an add-on; entries go to and from it serialized.
	/// </summary>
	public interface ISessionDataSource
	{
		bool IsReadOnly { get; }

		string[] GetConnections();

		bool? SaveConnection(Guid connectionId, string serializedConnection);

		bool DeleteConnection(Guid connectionId);
	}
}
