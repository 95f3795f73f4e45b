using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DataEntryConnectionType
	{
		Credential,
		MicrosoftDotNetFrameworkAssemblyExe,
		MicrosoftDotNetSoftwareSerial,
		None,
		Web
	}
}
