using System;
using System.Drawing;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The size of the primary screen (AppServices.DisplayService); empty when no display is attached.
	/// </summary>
	public class DisplayService
	{
		public DisplayInfo GetDisplayInfo()
		{
			DisplayInfo info = new DisplayInfo();
			try
			{
				System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.PrimaryScreen;
				if (screen != null)
				{
					info.Bounds = screen.Bounds;
					info.WorkingArea = screen.WorkingArea;
				}
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.WriteDebugLog("No display: " + ex.Message, Daldevel.RemoteDesktopManager.DebugLevel.Debug, false);
				info.Bounds = RectangleF.Empty;
				info.WorkingArea = RectangleF.Empty;
			}

			return info;
		}
	}
}
