using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum VNCEmbeddedType
	{
		Integrated
	}
}
