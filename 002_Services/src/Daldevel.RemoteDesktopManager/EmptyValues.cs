namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Shared empty values.
	/// </summary>
	public static class EmptyValues
	{
		public static readonly string[] StringArray = new string[0];
	}
}
