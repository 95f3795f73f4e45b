using System.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A display (screen): its whole area and the part left to windows.
	/// </summary>
	public class DisplayInfo
	{
		public RectangleF Bounds { get; set; }

		public RectangleF WorkingArea { get; set; }
	}
}
