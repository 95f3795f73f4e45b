namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Credentials found by a credential provider; <see cref="Result"/> is false when none were found.
	/// </summary>
	public interface ICredentialResult
	{
	}
}
