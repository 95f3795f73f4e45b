using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum DialogResult
	{
		Cancel,
		OK,
		Yes
	}
}
