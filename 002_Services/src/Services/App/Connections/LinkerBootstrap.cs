/*
 * Keeps one shared Linker, created when the class loads. Initialize registers the Linker type for
 * remoting. Link asks the Linker for a key unless config disables the HTTP linker. Both send
 * exceptions to the log helper instead of rethrowing them.
 */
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
				bool id = LinkerBootstrap.Instance.DoKeyExists();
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
				Linker.RegisterRemoting(typeof(Linker));
			}
			catch (Exception exception)
			{
				ConnectionLogHelper.HandleThreadAbort(exception);
			}
		}
	}
}
