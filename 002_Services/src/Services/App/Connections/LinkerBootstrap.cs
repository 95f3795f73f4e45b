using System;

namespace App.Connections
{
	public static class LinkerBootstrap
	{
		private static readonly Linker instance = new Linker();
		public static Linker Instance
		{
			get
			{
				return LinkerBootstrap.instance;
			}
		}
		public static void Link()
		{
			try
			{
				if (AppConfig.ActionQueueSettings.DisableHttpLinker)
				{
					return;
				}
				bool id = LinkerBootstrap.Instance.Link();
			}
			catch (Exception exception)
			{
				ConnectionLogHelper.HandleThreadAbort(exception);
			}
		}
		public static void Initialize()
		{
			try
			{
				LinkerBootstrap.Instance.Initialize();
			}
			catch (Exception exception)
			{
				ConnectionLogHelper.HandleThreadAbort(exception);
			}
		}
	}
}
