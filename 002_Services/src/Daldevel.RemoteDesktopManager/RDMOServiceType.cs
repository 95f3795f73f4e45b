namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Transport used to reach Remote Desktop Manager Online: its REST web API or its SOAP (ASMX) web service.
	/// </summary>
	public enum RDMOServiceType
	{
		WebApi = 0,
		Web = WebApi,
		RestWebAPi = WebApi,
		WebService = 1,
		Asmx = WebService
	}
}
