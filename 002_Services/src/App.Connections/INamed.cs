namespace App.Connections
{
	/// <summary>
	/// Marks the program's named components (providers, catalogues, facades).
	/// </summary>
	public interface INamed
	{
	}
}
