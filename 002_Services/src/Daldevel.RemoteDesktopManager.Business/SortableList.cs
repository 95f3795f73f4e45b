using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SortableList<T>
	{
	}
}
