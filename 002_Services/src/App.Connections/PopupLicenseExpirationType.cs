namespace App.Connections
{
	/// <summary>
	/// Who is told that the server licence is about to expire.
	/// </summary>
	public enum PopupLicenseExpirationType
	{
		Everyone,
		AdministratorOnly,
		Never
	}
}
