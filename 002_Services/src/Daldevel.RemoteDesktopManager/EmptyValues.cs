using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum EmptyValues
	{
		StringArray
	}
}
