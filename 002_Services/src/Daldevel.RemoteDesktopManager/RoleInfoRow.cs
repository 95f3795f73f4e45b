using System.Data;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Typed access to a row of a role table.
	/// </summary>
	public class RoleInfoRow : SecurityRightsRow
	{
		public RoleInfoRow(DataRow row)
			: base(row)
		{
		}
	}
}
