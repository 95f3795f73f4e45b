namespace App.Connections
{
	/// <summary>
	/// How a Remote Desktop Manager Server data source talks to its server:
	/// the web API of an own server (the default), the legacy SOAP service, or the hosted (online / cloud) server.
	/// </summary>
	public enum RDMSServiceType
	{
		Server = 0,
		Legacy = 1,
		Online = 2,
		Cloud = 3
	}
}
