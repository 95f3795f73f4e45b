namespace App.Connections
{
	/// <summary>
	/// Answer of Password Manager Pro to the password details request (PmProClient.BuildLoginRequest).
	/// </summary>
	public class PasswordResponse : PMProResponse<PasswordDetails>
	{
	}
}
