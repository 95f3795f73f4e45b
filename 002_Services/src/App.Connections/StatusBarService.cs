namespace App.Connections
{
	/// <summary>
	/// The status bar of the main window (AppServices.StatusBar): its messages are written out.
	/// </summary>
	public class StatusBarService
	{
		public void ShowMessage(string caption, string message, ImageResource image)
		{
			ConsoleInteraction.WriteMessage(caption, message);
		}
	}
}
