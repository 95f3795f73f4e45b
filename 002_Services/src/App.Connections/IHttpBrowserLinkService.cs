namespace App.Connections
{
	/// <summary>
	/// The service the web browser extension link offers over .NET Remoting (Linker).
	/// </summary>
	public interface IHttpBrowserLinkService
	{
	}
}
