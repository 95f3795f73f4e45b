namespace App.Connections
{
	/// <summary>
	/// The LastPass accounts that credential entries take their credentials from.
	/// </summary>
	public interface ILastPassAccountSource
	{
	}
}
