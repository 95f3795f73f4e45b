using System;

namespace RemoteDesktopManager.AddOn
{
	public interface IDataEntryAddOn
	{
	}
}
