namespace App.Connections
{
	/// <summary>
	/// Answer of Password Manager Pro to the password request of an account (PmProClient.BuildPasswordRequest).
	/// </summary>
	public class PasswordRecordResponse : PMProResponse<PasswordDetails>
	{
	}
}
