namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Resolves host names to addresses.
	/// </summary>
	public interface IHostNameProvider
	{
		string HostName { get; }

		/// <summary>
		/// The address of a host, or an empty string when it cannot be resolved.
		/// </summary>
		string ResolveAddress(string host);
	}
}
