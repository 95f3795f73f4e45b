namespace App.Connections
{
	/// <summary>
	/// Import, export, save and open of entries as files.
	/// </summary>
	public interface IConnectionFacade
	{
	}
}
