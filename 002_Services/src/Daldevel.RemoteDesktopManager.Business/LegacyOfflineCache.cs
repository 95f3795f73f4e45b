using System.IO;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Offline cache of the legacy offline engine: the same encrypted file as FileOfflineCache, kept in the
	/// data source's own folder (AppPaths.GetEntityFilePath) as the older versions did.
	/// </summary>
	public class LegacyOfflineCache : FileOfflineCache
	{
		public LegacyOfflineCache(DataSource2 dataSource)
			: base(dataSource)
		{
		}

		public override string CacheFilePath
		{
			get { return Path.ChangeExtension(AppPaths.GetEntityFilePath(DataSource, null), ".offline"); }
		}
	}
}
