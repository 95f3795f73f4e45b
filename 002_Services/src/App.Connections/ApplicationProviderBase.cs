namespace App.Connections
{
	/// <summary>
	/// Base of the providers of installed applications (RdpApplicationProvider).
	/// </summary>
	public abstract class ApplicationProviderBase
	{
	}
}
