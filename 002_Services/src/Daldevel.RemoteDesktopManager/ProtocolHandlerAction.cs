using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum ProtocolHandlerAction
	{
		Add,
		Assisted,
		Edit,
		Interactive,
		Launch,
		LaunchAndStayOpen,
		None,
		Open
	}
}
