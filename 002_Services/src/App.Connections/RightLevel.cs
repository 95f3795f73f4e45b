using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Describes which override decides a right of an entry and on which item of its folder chain it is set.
	/// </summary>
	public class RightLevel
	{
		/// <summary>
		/// No override applies: the right is inherited or the data source has no security.
		/// </summary>
		public static readonly RightLevel None = new RightLevel(SecurityRoleOverride.None, string.Empty);

		public RightLevel(SecurityRoleOverride level, string itemName)
		{
			Level = level;
			ItemName = itemName ?? string.Empty;
			Roles = string.Empty;
		}

		/// <summary>
		/// A custom override granted to the given users and roles (already formatted as a list).
		/// </summary>
		public RightLevel(string roles, string itemName)
		{
			Level = SecurityRoleOverride.Custom;
			Roles = roles ?? string.Empty;
			ItemName = itemName ?? string.Empty;
		}

		public SecurityRoleOverride Level { get; private set; }

		/// <summary>
		/// The users and roles of a custom override.
		/// </summary>
		public string Roles { get; private set; }

		/// <summary>
		/// Name of the folder or entry that holds the override; empty when it is the entry itself.
		/// </summary>
		public string ItemName { get; private set; }
	}
}
