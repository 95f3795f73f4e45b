namespace App.Connections
{
	/// <summary>
	/// The icons of the entries (IconProvider).
	/// </summary>
	public interface IIconCache
	{
	}
}
