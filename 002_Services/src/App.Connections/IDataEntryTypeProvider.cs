namespace App.Connections
{
	/// <summary>
	/// The data-entry types and their web-login templates.
	/// </summary>
	public interface IDataEntryTypeProvider
	{
	}
}
