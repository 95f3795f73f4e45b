using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum RDPClientSpec
	{
		ClientSpec7,
		ClientSpec8
	}
}
