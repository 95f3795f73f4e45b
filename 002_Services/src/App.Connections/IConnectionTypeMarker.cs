namespace App.Connections
{
	/// <summary>
	/// Marks the catalogues of one family of entry types (session, group, data entry, document, contact, credential types).
	/// </summary>
	public interface IConnectionTypeMarker
	{
	}
}
