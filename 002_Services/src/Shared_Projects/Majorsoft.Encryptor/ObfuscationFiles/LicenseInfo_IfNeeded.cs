/*
 * Works out whether sub-connections are allowed: the free edition always refuses, an explicit True
 * or False setting wins next, and a Default setting allows them unless the error reporter is
 * restricted.
 */
namespace App.Connections
{
	public static class SubConnectionPolicy
	{
		public static bool IsSubConnectionAllowed
		{
			get
			{
				bool isFreeEdition = Edition.IsFreeEdition;
				bool result;
				if (isFreeEdition)
				{
					result = false;
				}
				else
				{
					// With the free edition excluded, False gives false, any value other than
					// False or Default gives true, and Default falls back to the IsRestricted
					// check.
					Daldevel.RemoteDesktopManager.DefaultBoolean allowSubConnection = AppSettings.Settings.AllowSubConnection;
					if (allowSubConnection != Daldevel.RemoteDesktopManager.DefaultBoolean.Default)
					{
						if (allowSubConnection != Daldevel.RemoteDesktopManager.DefaultBoolean.False)
						{
							result = true;
						}
						else
						{
							result = false;
						}
					}
					else if (AppServices.ErrorReporter.IsRestricted)
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
				return result;
			}
		}
	}
}
