namespace App.Connections
{
	/// <summary>
	/// Reads network values of this machine (the current proxy, the saved setting).
	/// </summary>
	public interface IProviderInfo
	{
	}
}
