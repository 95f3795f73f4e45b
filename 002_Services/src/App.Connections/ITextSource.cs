namespace App.Connections
{
	/// <summary>
	/// A source of texts and their lookups (the country list: TextCatalogFacade).
	/// </summary>
	public interface ITextSource
	{
	}
}
