using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class ItemList<T>
	{
	}
}
