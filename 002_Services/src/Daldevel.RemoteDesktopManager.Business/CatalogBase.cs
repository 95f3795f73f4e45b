using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class CatalogBase<T1, T2>
	{
	}
}
