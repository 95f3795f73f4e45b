namespace App.Connections
{
	/// <summary>
	/// The second provider of ProviderRegistry2.
	/// </summary>
	public class SecondProvider : IProvider
	{
	}
}
