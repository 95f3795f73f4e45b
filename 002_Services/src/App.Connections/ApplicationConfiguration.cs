namespace App.Connections
{
	/// <summary>
	/// The application settings as an object (AppServices.Configuration): Root is what the settings file holds.
	/// </summary>
	public class ApplicationConfiguration
	{
		public ApplicationSettings Root
		{
			get { return AppConfig.ActionQueueSettings; }
		}
	}
}
