namespace App.Connections
{
	/// <summary>
	/// The fifth provider of ProviderRegistry2.
	/// </summary>
	public class FifthProvider : IProvider
	{
	}
}
