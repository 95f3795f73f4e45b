namespace App.Connections
{
	/// <summary>
	/// Names of the categories of the user's stored data (AppServices.StorageKeys).
	/// </summary>
	public class StorageKeys
	{
		public string SharedPasswordKeyData
		{
			get { return "SharedPasswordKeyData"; }
		}
	}
}
