namespace App.Connections
{
	/// <summary>
	/// The password of a Password Manager Pro account, as its REST API gives it.
	/// </summary>
	public class PasswordDetails
	{
		public string Password { get; set; }
	}
}
