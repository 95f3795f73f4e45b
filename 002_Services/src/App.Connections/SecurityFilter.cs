using System;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Keeps the entries whose security group is one of the groups of the current user.
	/// </summary>
	public class SecurityFilter
	{
		/// <summary>
		/// Security groups the current user belongs to.
		/// </summary>
		public Guid[] securityGroups;

		/// <summary>
		/// True when the entry has no security group, or one of the user's groups.
		/// </summary>
		public bool IsInSecurityGroup(Connection connection)
		{
			if (connection == null)
			{
				return false;
			}

			if (connection.SecurityGroup == Guid.Empty)
			{
				return true;
			}

			return securityGroups != null && Array.IndexOf(securityGroups, connection.SecurityGroup) >= 0;
		}
	}
}
