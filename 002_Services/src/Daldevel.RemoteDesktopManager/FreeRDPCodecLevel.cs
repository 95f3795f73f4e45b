namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The codecs a FreeRDP session asks for (Default: the ones the server offers).
	/// </summary>
	public enum FreeRDPCodecLevel
	{
		Default
	}
}
