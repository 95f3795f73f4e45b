namespace App.Connections
{
	/// <summary>
	/// The credentials an entry opens with (empty when the entry could not be read).
	/// </summary>
	public class ConnectionOpenResult
	{
		public string UserName { get; set; }

		public string Domain { get; set; }

		public string Password { get; set; }
	}
}
