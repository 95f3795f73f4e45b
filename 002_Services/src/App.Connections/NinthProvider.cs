namespace App.Connections
{
	/// <summary>
	/// The ninth provider of ProviderRegistry2.
	/// </summary>
	public class NinthProvider : IProvider
	{
	}
}
