namespace App.Connections
{
	/// <summary>
	/// The third provider of ProviderRegistry2.
	/// </summary>
	public class ThirdProvider : IProvider
	{
	}
}
