namespace App.Connections
{
	/// <summary>
	/// A provider of ProviderRegistry2.
	/// </summary>
	public interface IProvider
	{
	}
}
