namespace App.Connections
{
	/// <summary>
	/// The sixth provider of ProviderRegistry2.
	/// </summary>
	public class SixthProvider : IProvider
	{
	}
}
