using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Entries that expire within the next 14 days.
	/// </summary>
	public class NotificationDescriptor6 : NotificationDescriptorBase
	{
		public override string ID
		{
			get { return "ExpiringEntry"; }
		}

		protected override bool Matches(Connection connection)
		{
			return connection != null && !connection.MetaInformation.IsExpired && connection.MetaInformation.Expiration.HasValue && connection.MetaInformation.Expiration.Value <= DateTime.Now.AddDays(14);
		}
	}
}
