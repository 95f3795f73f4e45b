namespace App.Connections
{
	/// <summary>
	/// The tenth provider of ProviderRegistry2.
	/// </summary>
	public class TenthProvider : IProvider
	{
	}
}
