namespace App.Connections
{
	/// <summary>
	/// Splits, qualifies and formats user names with their domain.
	/// </summary>
	public interface IUserNameFormatter
	{
	}
}
