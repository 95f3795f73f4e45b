namespace App.Connections
{
	/// <summary>
	/// Says which kinds of entries may be used (AppServices.Permissions): a kind is enabled unless the
	/// application or the data source settings exclude it.
	/// </summary>
	public class PermissionService
	{
		public bool IsEnabled(ConnectionAccessRight item)
		{
			return item != null && !ConnectionHelper.IsExcluded(item);
		}
	}
}
