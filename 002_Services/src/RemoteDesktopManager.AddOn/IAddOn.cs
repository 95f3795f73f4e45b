using System;

namespace RemoteDesktopManager.AddOn
{
	public interface IAddOn
	{
	}
}
