using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SessionAddOnConnectionCategory
	{
		Terminal
	}
}
